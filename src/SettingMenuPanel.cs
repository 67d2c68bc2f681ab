/*
 * The settings button and the panel it opens. Initialize pairs each entry of Items with fixed
 * settings by position and gives every entry, including the close button, this panel's Hide as its
 * close callback. Show opens the panel once and hides the privacy entry when syncing with a GearVR
 * server. It also disables other menus, category handlers and the cardboard switch button. Hide
 * turns these back on. Update mirrors the open flag onto the blocking sheet every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Constants;

/// <summary>
/// 設定パネルクラス.
/// </summary>
public class SettingMenuPanel : ObjectHandler,IAtlas
{
    /// <summary>
    /// Name, type and trigger category for one item, matched to Items by index.
    /// </summary>
    private class menuItemArgs
    {
        public string buttonName;
        public SettingMenuType SettingType;
        public TriggerCategory Category; 

        public menuItemArgs(string name,SettingMenuType type, TriggerCategory category)
        {
            this.buttonName = name;
            this.SettingType = type;
            this.Category = category;
        }
    }

    public Text TitleText;
    public List<SettingMenuItem> Items;

    /// <summary>
    /// Holds two entries, so Items must have no more than two elements or Initialize indexes past
    /// the array.
    /// </summary>
    private menuItemArgs[] args;

    public GameObject BackgroundGO;
    public SettingMenuItem CloseButton;
    [SerializeField]
    private GameObject BlockingSheet;

    public bool IsOpen
    {
        get
        {
            return m_isOpen;
        }
    }

    private bool m_isOpen;

    private void Awake()
    {
        SetUp(null, TriggerCategory.Button, CollisionType.Other, 0f);
    }

    public void SetIcon(Sprite sp)
    {
        GetComponent<Image>().sprite = sp;
    }

    public void SetSprites(Sprite[] sprites)
    {
        
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // Items[0] becomes the version text and Items[1] the privacy policy button.
        args = new menuItemArgs[]
        {
            new menuItemArgs("VersionText",SettingMenuType.VERSION,TriggerCategory.Text),
            new menuItemArgs("PrivacyPolicyButton",SettingMenuType.PRIVACY_POLICY,TriggerCategory.Button),
        };

        TitleText.text = LanguageTextConstants.SettingText;

        int i = 0;
        foreach (var item in Items)
        {
            item.Initialize(args[i].buttonName,args[i].SettingType,args[i].Category,Hide);
            i++;
        }

        CloseButton.Initialize("CloseButton", SettingMenuType.CLOSE, TriggerCategory.Button, Hide);
        // Starts closed with the background off; Show and Hide switch both together.
        m_isOpen = false;
        BackgroundGO.SetActive(false);
    }

    /// <summary>
    /// 配置前にアイテムの状態をリセット.
    /// </summary>
    public void Prepare()
    {
        foreach (var item in Items)
        {
            item.Prepare();
        }
    }

    public override void SingleLensHandler()
    {
        OnPointerClickCallback = Show;
        OnPointerEnterCallback = null;
        OnPointerExitCallback = null;
    }

    /// <summary>
    /// The blocking sheet tracks IsOpen every frame, so it appears once Show runs and goes after
    /// Hide without either touching it.
    /// </summary>
    private void Update()
    {
        if (IsOpen)
        {
            BlockingSheet.SetActive(true);
        }else
        {
            BlockingSheet.SetActive(false);
        }
    }

    /// <summary>
    /// In two-lens mode the panel opens by gaze through the hit and cancel callbacks rather than by
    /// a click.
    /// </summary>
    public override void TwoLensHandler()
    {
        HitCallback = OnEnter;
        CancelCallback = OnExit;
        OnPointerClickCallback = null;
    }

    public void OnEnter()
    {
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.SetNextHitType(HitButtonType.SettingMenuButton);
        progressCircle.StartProgress(gameObject,Show);
    }

    public void OnExit()
    {
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.StopProgress();
    }

    public void ToggleButtonHandlerForItem()
    {
        foreach (var item in Items)
        {
            item.ToggleButtonHandler();
        }

        CloseButton.ToggleButtonHandler();
    }

    public void Show()
    {
        // Repeated Show calls while already open do nothing.
        if (!m_isOpen)
        {
            m_isOpen = true;

            foreach (var item in Items)
            {
                item.ToggleButtonHandler();
            }

            // Requires Items to contain a privacy policy entry here; otherwise Find returns null
            // and the next line throws.
            if (MenuContext.Instance.IsSyncClientValid && MenuContext.Instance.m_ObjectSync.m_ServerPlatform == "GearVR")
            {
                SettingMenuItem privacyPolicyItem = Items.Find((item) => { return item.SettingMenuType == SettingMenuType.PRIVACY_POLICY;});
                privacyPolicyItem.gameObject.SetActive(false);
            }

            CloseButton.ToggleButtonHandler();
            MenuContext.Instance.noDataMessage.HideMessage();
            BackgroundGO.SetActive(true);
            // Other menus and categories stop taking input so only the panel responds until Hide.
            MenuContext.Instance.GetMenuController.DisableHandleMenus();
            MenuContext.Instance.GetMenuController.DisabledCollisionMenus();
            CategoryManager.Instance.DisabledHandlers();
            MenuContext.Instance.m_ScreenUI.EnabledSwitchCardBoardButton(false);
        }
    }

    /// <summary>
    /// 非表示.
    /// </summary>
    public void Hide()
    {
        // Does not check whether the panel is open. Screen buttons return only when no dialog is
        // current.
        m_isOpen = false;
        BackgroundGO.SetActive(false);
        MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
        CategoryManager.Instance.EnalbedHandlers();

        if (VELDAZA.Dialog.DialogController.Instance.CurrentDialog == null)
        {
            MenuContext.Instance.UIButtonCanvasEnabled(true);
            MenuContext.Instance.m_ScreenUI.EnabledSwitchCardBoardButton(true);
        }

        // A no-data message that Show hid is shown again only if one is still pending.
        if (MenuContext.Instance.noDataMessage.HasMeesage)
        {
            MenuContext.Instance.noDataMessage.ShowMessage();
        }
        
    }

    public void OnDestroy()
    {
        args = null;
    }
}
