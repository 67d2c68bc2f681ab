/*
 * One entry of the settings panel: a version text, a privacy policy button or a close button.
 * Initialize records the type, the close callback and the Image's starting color, and sets the
 * title. The lens handlers then wire input for each mode. A single-lens click calls
 * OnMenuButtonClick directly. In two-lens mode, gaze highlights the entry and starts the shared
 * progress circle with that same method. The version entry never gets input callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using VELDAZA.Dialog;
using Constants;

public class SettingMenuItem : ObjectHandler
{
    public Color SelectColor = Color.grey;

    /// <summary>
    /// Replaced in Initialize by the Image's color at that moment; click and pointer exit restore
    /// it after a highlight.
    /// </summary>
    private Color DefaultColor = Color.white;

    public Text Title;

    public SettingMenuType SettingMenuType
    {
        get
        {
            return m_SettingMenuType;
        }
    }

    private SettingMenuType m_SettingMenuType;
    private Action CloseCallback;

    /// <summary>
    /// Must run before Prepare or any handler, because the type and close callback used there are
    /// set here; Title may be absent.
    /// </summary>
    public void Initialize(string buttonName,SettingMenuType type, TriggerCategory category, Action closecallback)
    {
        DefaultColor = GetComponent<Image>().color;
        gameObject.name = buttonName;

        if (Title != null)
        {
            Title.text = GetTitle(type);
        }

        m_SettingMenuType = type;
        CloseCallback = closecallback;

        SetUp(null, category, CollisionType.Other, 0.0f);
    }

    /// <summary>
    /// 配置前の状態をリセット.
    /// </summary>
    public void Prepare()
    {
        // The privacy-policy entry is hidden when the app data has no policy URL, or there is no
        // app data (offline before any catalogue was received).
        if (m_SettingMenuType == SettingMenuType.PRIVACY_POLICY)
        {
            // Hiding is one-way: nothing here reactivates the item if app data arrives later.
            if (MainPlayer.Instance.appData == null || string.IsNullOrEmpty(MainPlayer.Instance.appData.privacy_policy_page_url))
            {              
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// タイトルを取得.
    /// </summary>
    private string GetTitle(SettingMenuType type)
    {
        // CLOSE gets an empty title; an unlisted type logs an error and also returns an empty
        // string.
        string text = string.Empty;
        switch (type)
        {
            case SettingMenuType.VERSION:
                {
                    // The localized version label and the app version, joined by one space.
                    text = string.Format("{0} {1}", LanguageTextConstants.VersionText, AppDocument.GetAppVersion());
                }
                break;
            case SettingMenuType.PRIVACY_POLICY:
                {
                    text = LanguageTextConstants.PrivacyPolicyText;
                }
                break;
            case SettingMenuType.CLOSE:
                {
                }
                break;
            default:
                {
                    Debug.LogError("SettingMenuItem.cs Not Found Type");
                }
                break;
        }

        return text;
    }

    /// <summary>
    /// The version entry is display-only, so neither lens handler changes its callbacks.
    /// </summary>
    public override void SingleLensHandler()
    {
        if (m_SettingMenuType == SettingMenuType.VERSION)
        {
            return;
        }

        // Clears any highlight that OnMenuButtonEnter may have left from two-lens mode.
        GetComponent<Image>().color = DefaultColor;
        OnPointerClickCallback = OnMenuButtonClick;
        OnPointerEnterCallback = null;
        OnPointerExitCallback = null;
    }

    /// <summary>
    /// Gaze-only selection: clicks are dropped, entering highlights and starts the circle, and
    /// leaving cancels it.
    /// </summary>
    public override void TwoLensHandler()
    {
        if (m_SettingMenuType == SettingMenuType.VERSION)
        {
            return;
        }

        OnPointerClickCallback = null;
        OnPointerEnterCallback = OnMenuButtonEnter;
        OnPointerExitCallback = OnMenuButtonExit;
    }

    public void OnMenuButtonClick()
    {
        GetComponent<Image>().color = DefaultColor;

        // VERSION does nothing beyond the color reset above.
        switch (m_SettingMenuType)
        {
            case SettingMenuType.VERSION:
                {                 
                }
                break;
            case SettingMenuType.PRIVACY_POLICY:
                {
                    OnPrivacyPolicy();
                }
                break;
            case SettingMenuType.CLOSE:
                {
                    OnClose();
                }
                break;
            default:
                {
                    Debug.LogError("SettingMenuItem.cs Not Found Type");
                }
                break;
        }
    }

    /// <summary>
    /// Opens the dialog before closing the menu; the panel's Hide re-enables screen buttons only
    /// when no dialog is current.
    /// </summary>
    public void OnPrivacyPolicy()
    {
        DialogManager.Instance.ShowPrivacyPolicyDialog(DialogClose);
        OnClose();
    }

    private void DialogClose()
    {
    }

    /// <summary>
    /// Does nothing when Initialize was given no callback.
    /// </summary>
    public void OnClose()
    {
        if (CloseCallback != null)
        {
            CloseCallback();
        }
    }

    public void OnMenuButtonEnter()
    {
        GetComponent<Image>().color = SelectColor;
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.SetNextHitType(HitButtonType.SettingMenuButton);
        // OnMenuButtonClick is handed to the circle as its action, the same path a single-lens
        // click takes.
        progressCircle.StartProgress(gameObject,OnMenuButtonClick);
    }

    public void OnMenuButtonExit()
    {
        // Leaving the item both removes the highlight and stops the shared circle, so a
        // half-filled gaze never fires.
        GetComponent<Image>().color = DefaultColor;
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.StopProgress();
    }

}
