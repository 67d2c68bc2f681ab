/*
 * A singleton that initializes the Facebook SDK, shows and hides the share panel holding the
 * FacebookButtons, and posts the scenario URL through FB.ShareLink. ShowFacebookShareButtons
 * stores a close callback, disables other triggers, places the panel for the lens type and gives
 * each button its lens handler. HideFacebookShareButtons restores the menu handlers and runs the
 * stored callback once. ShareClick and CancelClick are reached from the buttons or the
 * confirmation dialog, and both end in the hide path. The URL must be set through
 * SetScenarioShareUrl first, or ShareClick only hides.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour
{
    //////////////////////////////////Inner Classes
    #region inner classes

    #endregion

    //////////////////////////////////Inspector Fields
    #region inspector fields

    static FacebookManager instance;
    /// <summary>
    /// Null or empty means there is no link, and ShareClick then skips FB.ShareLink.
    /// </summary>
    private string m_ScenarioShareUrl;

    [SerializeField] private List<FacebookButton> FacebookButtons = null;
    [SerializeField] private Text Title = null;

    #endregion

    //////////////////////////////////Fields
    #region private fields
    //
    // シェアボタンが表示される度、レンズタイプ設定画面→シェア決定の度に登録されるコールバック
    // シェアボタンの表示と同時にお気に入り登録ボタンも表示された時に動作冗長を防ぐ目的
    private System.Action m_FacebookShareCloseCallback;

    #endregion

    #region public properties

    /// <summary>
    /// Assigned in Awake, so it is null until a FacebookManager has woken; if several wake, the
    /// last one wins.
    /// </summary>
    public static FacebookManager Instance
    {
        get
        {
            return instance;
        }
    }

    public string SetScenarioShareUrl
    {
        set
        {
            this.m_ScenarioShareUrl = value;
        }
    }

    public bool ExistShareUrl
    {
        get
        {
            if (!String.IsNullOrEmpty(m_ScenarioShareUrl))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// True between a show and the next hide.
    /// </summary>
    public bool IsShowButton
    {
        get;
        private set;
    }

    #endregion

    //////////////////////////////////MonoBehaviourMethods
    #region mono methods

    void Awake()
    {
        instance = this;
        IsShowButton = false;

        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            Title.text = "映像はお楽しみいただけましたか？\nぜひ感想をシェアしてください！";
        }
        else
        {
            Title.text = "Did you enjoy the content? \nPlease share your impressions!";
        }

        // FB.Init reports to InitCallback when it finishes. An exception here is only logged as a
        // warning.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            try
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    #endregion

    #region private methods

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// The SDK calls this when its own UI covers or reveals the game. A timeScale of 0 freezes
    /// scaled time until it is set back to 1.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void ShowFacebookShareButtons(System.Action callback)
    {
        //
        // シェアボタンが表示される度、レンズタイプ設定画面→シェア決定の度に登録されるコールバック
        // シェアボタンの表示と同時にお気に入り登録ボタンも表示された時に動作冗長を防ぐ目的
        //
        m_FacebookShareCloseCallback = callback;
        // This only clears the local parameter; the field keeps the delegate.
        callback = null;

        //他トリガー機能無効
        MenuContext.Instance.SetStandaloneEnabled(false);

        // Each pass applies the same placement, and only the handler call differs per button. With
        // an empty list the panel is not moved but its canvas is still shown. A lens type that is
        // neither Single nor Two gives the buttons no handler.
        for (int i = 0; i < FacebookButtons.Count; i++)
        {
            if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
            {
                // Single-lens: the panel is parented to the camera at a fixed local offset, 1.8
                // ahead and 0.09 down, so it follows the head.
                this.gameObject.transform.parent = Camera.main.gameObject.transform;
                this.gameObject.transform.localPosition = new Vector3(0, -0.09f, 1.8f);
                this.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

                FacebookButtons[i].SingleLensHandler();
            }
            else if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
            {
                this.gameObject.transform.parent = null;
                // Two-lens: the panel stays in world space, turns to the camera's yaw and sits 1.5
                // units out along that heading at height 0. The 1 comes from the unit sine/cosine
                // vector and the 0.5 from the new forward. For example, yaw 90 gives (1,0,0) +
                // (0.5,0,0) = (1.5,0,0).
                float yRotation = Camera.main.gameObject.transform.eulerAngles.y;
                this.gameObject.transform.eulerAngles = new Vector3(0.0f, yRotation, 0.0f);
                Vector3 panelPosition = new Vector3(Mathf.Sin(yRotation * Mathf.Deg2Rad), 0.0f, Mathf.Cos(yRotation * Mathf.Deg2Rad));
                panelPosition = panelPosition + this.gameObject.transform.forward * 0.5f;
                this.gameObject.transform.position = panelPosition;

                FacebookButtons[i].TwoLensHandler();
            }
        }

        this.gameObject.GetComponentInChildren<Canvas>().enabled = true;
        IsShowButton = true;
    }

    public void HideFacebookShareButtons()
    {
        // Only single-lens mode turns the standalone triggers back on here.
        if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
        {
            MenuContext.Instance.SetStandaloneEnabled(true);
        }
        this.gameObject.GetComponentInChildren<Canvas>().enabled = false;
        IsShowButton = false;

        //Drawerボタンを有効にする
        MenuContext.Instance.UIButtonCanvasEnabled(true);

        //カメラの衝突判定再有効化
        MenuContext.Instance.ValidCameraCollision(true);

        //カテゴリ内ハンドラ登録
        CategoryManager.Instance.EnalbedHandlers();

        //メニューハンドラ登録
        MenuContext.Instance.GetMenuController.EnabledHandlerMenus();

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // VIRWATE向け解像度選択時の特殊処理
            // 解像度選択後に表示されるスワイプ説明を一時消去していた為、
            // 解像度を戻して再度表示処理を掛ける
			SingletonMonoBehaviour<GlobalCardboard>.Instance.ShowButton();
        }

        //レンズヌケ対策#2980
        if(m_FacebookShareCloseCallback != null)
        {
            // Cleared after running, so a later hide does not invoke it again, such as the one
            // ShareCallback makes after ShareClick has already hidden the panel.
            m_FacebookShareCloseCallback();
            m_FacebookShareCloseCallback = null;
        }
    }

    private void ShareCallback(IShareResult result)
    {
        // Every result path ends by hiding the panel. A cancelled share is logged on the error
        // line with whatever Error holds.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
        }
        else
        {
            Debug.Log("ShareLink success!");
        }

        HideFacebookShareButtons();
    }


    #endregion
    //////////////////////////////////PublicMethods
    #region public methods

    public void ShareClick()
    {
        if (ExistShareUrl)
        {
            // ShareLink answers later through ShareCallback. The panel is hidden here at once, and
            // ShareCallback hides it again when the result arrives.
            FB.ShareLink(new Uri(m_ScenarioShareUrl), string.Empty, string.Empty, null, this.ShareCallback);
        }

        HideFacebookShareButtons();
    }

    public void CancelClick()
    {
        HideFacebookShareButtons();
    }

    #endregion
}
