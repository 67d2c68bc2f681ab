/*
 * Controls the settings group canvas, which holds the settings panel, the smart sync button and
 * the category list button. Awake loads one sprite atlas, gives the buttons their icons and hides
 * the canvas. Show picks the category button's visibility by lens type, enables the canvas,
 * reapplies each child's button handler and lays the group out. In single-lens mode the group is a
 * screen overlay. Otherwise it becomes a small world-space panel in front of the viewer.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SettingMenuGroup : MonoBehaviour
{
    /// <summary>
    /// 設定パネル.
    /// </summary>
    public SettingMenuPanel m_SettingMenuPanel;

    /// <summary>
    /// スマートモードボタン.
    /// </summary>
    public SmartSyncButton m_SmartSyncButton;

    /// <summary>
    /// カテゴリ一覧遷移ボタン.
    /// </summary>
    public CategoryListTranstionButton m_CategoryTransitionButton;

    private Canvas m_GroupCanvas;

    /// <summary>
    /// レイアウトグループ.
    /// </summary>
    public Transform LayoutGroup;

    private SpriteAtlas m_Atlas;

    /// <summary>
    /// All three icons come from the one atlas loaded from Resources; if the load returns null, the
    /// GetSprite calls throw NullReferenceException.
    /// </summary>
    public void Awake()
    {
        m_GroupCanvas = GetComponent<Canvas>();

        m_Atlas = Resources.Load<SpriteAtlas>("SpriteAtlas/SettingIconAtlas");

        m_SmartSyncButton.SetAtlas(m_Atlas);
        m_SettingMenuPanel.SetIcon(m_Atlas.GetSprite("setting_001"));
        m_CategoryTransitionButton.SetIcon(m_Atlas.GetSprite("category_001"));

        Hide();
    }

    /// <summary>
    /// True only when the stored SYNC preference is exactly "1"; a missing key reads as an empty
    /// string and gives false.
    /// </summary>
    public bool IsSmartSyncButton
    {
        get
        {
            string syncSetting = PlayerPrefs.GetString("SYNC");

            if (!string.IsNullOrEmpty(syncSetting) && syncSetting == "1")
            {
                return true;
            }

            return false;
        }
    }

    public void Hide()
    {
        VELDAZA.Utility.LogUtility.LogCurrentMethod();
        m_GroupCanvas.enabled = false;
    }

    /// <summary>
    /// The category list button exists only in single-lens mode; handlers and layout are applied
    /// after the canvas is enabled.
    /// </summary>
    public void Show()
    {
        if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
        {
            EnabledCategoryListButton(true);
        }
        else
        {
            EnabledCategoryListButton(false);
        }

        VELDAZA.Utility.LogUtility.LogCurrentMethod();
        m_GroupCanvas.enabled = true;

        ToggleHandler();
        ToggleLayout();
    }

    public void ToggleHandler()
    {
        m_SettingMenuPanel.ToggleButtonHandler();
        m_SmartSyncButton.ToggleButtonHandler();
    }

    /// <summary>
    /// The smart sync button loses its collider and is deactivated unless SYNC is set. This is
    /// checked only here, so later preference changes need another Initialize.
    /// </summary>
    public void Initialize()
    {
        m_SettingMenuPanel.Initialize();
        m_SmartSyncButton.Initialize();

        if (!IsSmartSyncButton)
        {
            m_SmartSyncButton.GetComponent<Collider>().enabled = false;
            m_SmartSyncButton.gameObject.SetActive(false);
        }
    }

    public void ToggleButton(bool enabled)
    {
        if (enabled)
        {
            Show();
        }else
        {
            Hide();
        }
    }

    /// <summary>
    /// Each change of the category button's visibility reapplies the child handlers and the layout.
    /// </summary>
    public void EnabledCategoryListButton(bool enabled)
    {
        if (enabled)
        {
            m_CategoryTransitionButton.gameObject.SetActive(true);
        }else
        {
            m_CategoryTransitionButton.gameObject.SetActive(false);
        }

        ToggleHandler();
        ToggleLayout();
    }

    /// <summary>
    /// Single-lens mode uses a screen overlay with the layout group raised 40 units. Otherwise the
    /// canvas sits 1.5 units ahead of the origin, at 844 by 569 units scaled by 0.004, which is
    /// about 3.38 by 2.28 world units. The layout group is tilted 33 degrees about X.
    /// </summary>
    private void ToggleLayout()
    {
        if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
        {
            m_GroupCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            LayoutGroup.position = Vector3.zero;
            LayoutGroup.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 40, 0);
            LayoutGroup.localRotation = Quaternion.identity;
        }
        else
        {
            m_GroupCanvas.renderMode = RenderMode.WorldSpace;
            m_GroupCanvas.worldCamera = null;
            m_GroupCanvas.transform.position = new Vector3(0, 0, 1.5f);
            m_GroupCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(844, 569);
            m_GroupCanvas.transform.rotation = Quaternion.identity;
            m_GroupCanvas.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);
            LayoutGroup.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 3, -29.4f);
            LayoutGroup.localRotation = Quaternion.Euler(new Vector3(33, 0, 0));

        }
    }
}
