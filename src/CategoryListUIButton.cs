/*
 * Close and page-arrow buttons of the category list panel; SetupHandler picks the click handler
 * from m_ButtonType. The arrows dispose the current buttons, hide both arrows and let the panel's
 * ExecuterCategoryButton build the next or previous page, which shows the right arrows again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CategoryListUIButton : ObjectHandler
{
	public ButtonType m_ButtonType;

	[SerializeField]
	private Image ButtonImage;

	[SerializeField]
	private CategoryListPanel m_ListPanel;

    public void SetupHandler()
    {
        // Registers with the collision system before the handler is chosen; a value outside the
        // enum leaves the callback unchanged.
        SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Category);
        switch (m_ButtonType)
		{
			case ButtonType.Close: OnPointerClickCallback = OnClose; break;
			case ButtonType.Left : OnPointerClickCallback = OnLeft ; break;
			case ButtonType.Right: OnPointerClickCallback = OnRight; break;
		}
    }

    public enum ButtonType
    {
        Right = 0,
        Left = 1,
        Close = 2
    }

    public void SetImageEnabled(bool enabled)
    {
        ButtonImage.enabled = enabled;
    }

    public void OnRight()
    {
        if (MenuContext.Instance.IsSyncClientValid)
        {
            CategoryManager.Instance.CategoryListButtonDispose();
            // Both arrows stay hidden until ShowArrowButton, at the end of the rebuild, decides
            // which ones to show.
            m_ListPanel.ArrowButtonsEnabled(false, false);
            StartCoroutine(ExecutrerButtonActionAsync(1));
        }
        else
        {
            CategoryManager.Instance.CategoryListButtonDispose();
            m_ListPanel.ArrowButtonsEnabled(false, false);
            StartCoroutine(ExecutrerButtonActionAsync(1));
        }
    }

    public void OnLeft()
    {
        if (MenuContext.Instance.IsSyncClientValid)
        {
            CategoryManager.Instance.CategoryListButtonDispose();
            m_ListPanel.ArrowButtonsEnabled(false, false);
            StartCoroutine(ExecutrerButtonActionAsync(-1));
        }
        else
        {
            CategoryManager.Instance.CategoryListButtonDispose();
            m_ListPanel.ArrowButtonsEnabled(false, false);
            StartCoroutine(ExecutrerButtonActionAsync(-1));
        }
    }

    public IEnumerator ExecutrerButtonActionAsync(int pageAmout)
    {
        yield return StartCoroutine(m_ListPanel.ExecuterCategoryButton(pageAmout));
    }

    public void OnClose()
    {
        if (MenuContext.Instance.IsSyncClientValid)
        {
            m_ListPanel.HidePanel();
        }
        else
        {
            // ShowPanel hid the no-data message, so it is shown again, when there is one, before
            // the panel closes.
            if (MenuContext.Instance.noDataMessage.HasMeesage)
            {
                MenuContext.Instance.noDataMessage.ShowMessage();
            }
            m_ListPanel.HidePanel();
        }
    }
}
