/*
 * Button that opens the category list panel on click unless IsInvalid is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CategoryListTranstionButton : ObjectHandler , IAtlas
{
    public bool IsInvalid { get; set; }

    //カテゴリーリスト
    [SerializeField]
    private CategoryListPanel m_CategoryListPanel;

    private Button m_Button;

    public Image Icon;

    void Start()
    {
        // Start wires the click to ShowCategoryListPanel and caches the Button;
        // SetButtonInteractable needs Start to have run first.
        this.OnPointerClickCallback = ShowCategoryListPanel;
        m_Button = GetComponent<Button>();
        IsInvalid = false;
        this.SetUp(null,Constants.TriggerCategory.Button, Constants.CollisionType.Category);
    }

    public void SetButtonInteractable(bool active)
    {
        m_Button.interactable = active;
    }

    public void ShowCategoryListPanel()
    {
        if(IsInvalid)
        {
            return;
        }

        if (MenuContext.Instance.IsSyncClientValid)
        {
            m_CategoryListPanel.ShowPanel();
        }
        else
        {
            // Outside a valid sync client, an open settings panel is closed first so the two
            // panels are not shown together.
            if (MenuContext.Instance.SettingMenuGroup.m_SettingMenuPanel.IsOpen)
            {
                MenuContext.Instance.SettingMenuGroup.m_SettingMenuPanel.Hide();
            }
            m_CategoryListPanel.ShowPanel();
        }
    }

    public void SetIcon(Sprite sprite)
    {
        // The RequireComponent attribute makes sure an Image is present here.
        GetComponent<Image>().sprite = sprite;
    }

    public void SetSprites(Sprite[] sprites)
    {

    }
}
