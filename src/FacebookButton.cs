/*
 * A gaze-driven Share or Cancel button for the Facebook share panel. Start registers it as a
 * button trigger and sets its label from Type and the system language. The manager then calls
 * SingleLensHandler or TwoLensHandler to choose the input path. Single-lens wires the Unity
 * Button's onClick. Two-lens wires pointer enter and exit to the menu progress circle, which calls
 * OnClick when it completes. OnClick forwards to FacebookManager's share or hide methods, and
 * IsClick blocks repeats until a handler call resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookButton : ObjectHandler
{
    #region inner classes

    public enum ButtonType
    {
        Share,
        Cancel
    }

    #endregion

    #region inspector fields

    [SerializeField] private Button m_Button;
    public ButtonType Type = ButtonType.Share;
    private Text ButtonName;
    /// <summary>
    /// Set by the first OnClick and cleared by Start and by both lens handlers, so one showing of
    /// the panel triggers share or hide at most once.
    /// </summary>
    private bool IsClick;

    #endregion

    #region mono methods

    void Start()
    {
        IsClick = false;
        ButtonName = GetComponentInChildren<Text>();
        // Registers as a button trigger with the default long-tap time, mirrored to sync clients.
        SetUp(
            args            : null,
            category        : global::Constants.TriggerCategory.Button,
            type            : global::Constants.CollisionType.Lower,
            longTapTime     : 0.0f,
            isRpc           : true
        );

        if (Type == ButtonType.Cancel)
        {
            SetCancelName();
        }
        else
        {
            SetShareName();
        }
    }

    private void SetCancelName()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            ButtonName.text = "キャンセル";
        }
        else
        {
            ButtonName.text = "Cancel";
        }
    }

    private void SetShareName()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            ButtonName.text = "Facebook\nシェア";
        }
        else
        {
            ButtonName.text = "Share to\nFacebook";
        }
    }

    /// <summary>
    /// The null checks stop repeated calls from subscribing OnEnter and OnExit twice. Clearing
    /// onClick leaves the progress circle as the only way to trigger in two-lens mode.
    /// </summary>
    public override void TwoLensHandler()
    {
        if (OnPointerEnterCallback == null)
        {
            OnPointerEnterCallback += OnEnter;
        }
        if (OnPointerExitCallback == null)
        {
            OnPointerExitCallback += OnExit;
        }
        m_Button.onClick.RemoveAllListeners();
        IsClick = false;
    }

    public override void SingleLensHandler()
    {
        if (OnPointerEnterCallback != null)
        {
            OnPointerEnterCallback -= OnEnter;
        }
        if (OnPointerExitCallback != null)
        {
            OnPointerExitCallback -= OnExit;
        }

        // Listeners are removed only in OnClick and TwoLensHandler, so two calls here with no
        // click in between add two listeners. The IsClick flag makes the second one return early.
        m_Button.onClick.AddListener(() => {
            OnClick();
        });
        IsClick = false;
    }

    private void OnClick()
    {
        m_Button.onClick.RemoveAllListeners();   //<ダブルクリックを考慮して先に全削除
        // Listeners are already gone by this point, so a repeat click in single-lens mode does
        // nothing. This flag covers the progress-circle path, which has no listener to remove.
        if (IsClick)
        {
            return;
        }
        IsClick = true;
        if (Type == ButtonType.Share)
        {
            // In two-lens mode the panel is hidden first, and the browser confirmation dialog then
            // picks ShareClick or CancelClick. In single-lens mode the share starts at once.
            if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
            {
                FacebookManager.Instance.HideFacebookShareButtons();
                VELDAZA.Dialog.DialogManager.Instance.ShowBrowserConfirmDialog(
                    yesCallback: FacebookManager.Instance.ShareClick,
                    noCallback: FacebookManager.Instance.CancelClick
                );
            }
            else
            {
                FacebookManager.Instance.ShareClick();
            }
        }

        if (Type == ButtonType.Cancel)
        {
            FacebookManager.Instance.HideFacebookShareButtons();
        }
    }

    private void OnEnter()
    {
        var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        // The circle calls OnClick when its progress finishes, so gazing long enough acts as a
        // click.
        progressCircle.StartProgress(transform.gameObject, OnClick);
    }

    private void OnExit()
    {
        var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.StopProgress();
    }

    #endregion
}
