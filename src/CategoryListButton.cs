/*
 * Category button shown inside the category list panel. SetUI puts the sprite on whichever of the
 * sprite renderer or image exists and stores the panel's close callback, and Setup wires that
 * callback ahead of the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryListButton : CategoryButton
{
	private bool IsClick;

	private System.Action CloseCallback;

	/// <summary>
	///カテゴリーチップ上にあるHUDの情報を設定
	/// </summary>
	/// <param name="sprite">カテゴリーに合わせた画像</param>
	/// <param name="OnClickCallback">クリック時に呼ばれるコールバック</param>
	/// <param name="isShow">表示/非表示</param>
	public void SetUI(string title, Sprite sprite , System.Action OnClickCallback ,bool isShow)
	{
		if (m_SpriteRenderer != null)
		{
			m_SpriteRenderer.sprite = sprite;
		}

		if (m_Image != null)
		{
			m_Image.sprite = sprite;
		}

		CloseCallback = OnClickCallback;
		CategoryTitle.text = title;
		gameObject.name = title + "list";
		// A button set up hidden stays hidden until ShowUI is called.
		if (!isShow)
		{
			HideUI();
		}
	}

	public override void Setup()
	{
		// Clearing first keeps repeated Setup calls from stacking handlers; the close callback is
		// added before Click, so the panel hides before the category click runs.
		CategoryThumbnail.OnPointerClickCallback = null;
		if (CloseCallback != null)
		{
			CategoryThumbnail.OnPointerClickCallback += CloseCallback;
		}
		CategoryThumbnail.OnPointerClickCallback += Click;
		CategoryThumbnail.SetUp(null, Constants.TriggerCategory.Thumbnail, Constants.CollisionType.Category, 0f, true);
		CategoryTitle.color = new Color(1, 1, 1, 1);
	}

	/// <summary>
	/// Only rendering is turned off; the button object and its handlers stay in place.
	/// </summary>
	public void HideUI()
	{
		if (m_SpriteRenderer != null)
		{
			m_SpriteRenderer.enabled = false;
		}

		if (m_Image != null)
		{
			m_Image.enabled = false;
		}

		CategoryTitle.enabled    = false;
	}

	public void ShowUI()
	{
		if (m_SpriteRenderer != null)
		{
			m_SpriteRenderer.enabled = true;
		}

		if (m_Image != null)
		{
			m_Image.enabled = true;
		}
		
		CategoryTitle.enabled    = true;
	}

	public override void HitCancel()
	{

	}

	public override void Click()
	{
		if (MenuContext.Instance.IsSyncClientValid)
		{
			base.Click();
		}
		else
		{
			base.Click();
		}
    }
}
