using UnityEngine;

/// <summary>
/// Fixed data of a default category button (New, All, Downloaded, Paid, Recommend), which has no
/// entry in the catalogue.
/// </summary>
public abstract class BaseCategoryButtonData
{
	public abstract string category_name_JA { get; }
	public abstract string category_name_EN { get; }
	public abstract string circle_logo_image_url { get; }
	public abstract string category_id { get; }
	public abstract Constants.CategoryButtonKind category_kind { get; }

	/// <summary>
	/// Japanese on a Japanese device, English otherwise.
	/// </summary>
	public string GetCategoryName()
	{
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			return category_name_JA;
		}
		return category_name_EN;
	}
}

/// <summary>
/// Fixed entry for the purchased-content category; CreateDefaultCategory uses it only when the
/// player has a paid scenario.
/// </summary>
public class PaidContentCategoryData : BaseCategoryButtonData
{
	public override string category_name_JA
	{
		get
		{
			return "購入済みコンテンツ";
		}
	}
	public override string category_name_EN
	{
		get
		{
			return "Purchased content";
		}
	}

	public override string circle_logo_image_url
	{
		get
		{
			return "purchased.png";
		}
	}

	public override string category_id
	{
		get
		{
			// Parsed with int.Parse in CreateDefaultCategory, so it must stay a numeric string,
			// and it is also the key looked up in CategorySprites.
			return "30000";
		}
	}

	public override Constants.CategoryButtonKind category_kind
	{
		get
		{
			return Constants.CategoryButtonKind.Paid;
		}
	}
}

/// <summary>
/// Fixed entry for the all-contents category; it takes the place of the New button when the app
/// has only one category.
/// </summary>
public class AllCategoryData : BaseCategoryButtonData
{
	public override string category_name_JA
	{
		get
		{
			return "すべてのコンテンツ";
		}
	}
	public override string category_name_EN
	{
		get
		{
			return "All content";
		}
	}

	public override string circle_logo_image_url
	{
		get
		{
			return "all.png";
		}
	}

	public override string category_id
	{
		get
		{
			return "10000";
		}
	}

	public override Constants.CategoryButtonKind category_kind
	{
		get
		{
			return Constants.CategoryButtonKind.ALL;
		}
	}
}

/// <summary>
/// Fixed entry for the downloaded-content category; it is made only when the first network check
/// succeeded and the device is not synced.
/// </summary>
public class DownloadedCategoryData : BaseCategoryButtonData
{
	public override string category_name_JA
	{
		get
		{
			return "ダウンロード済み";
		}
	}
	public override string category_name_EN
	{
		get
		{
			return "Downloaded";
		}
	}

	public override string circle_logo_image_url
	{
		get
		{
			return "downloaded.png";
		}
	}

	public override string category_id
	{
		get
		{
			return "20000";
		}
	}

	public override Constants.CategoryButtonKind category_kind
	{
		get
		{
			return Constants.CategoryButtonKind.DownLoaded;
		}
	}
}

/// <summary>
/// Fixed entry for the new-content category, the first button when the app has several categories.
/// </summary>
public class NewCategoryData : BaseCategoryButtonData
{
	public override string category_name_JA
	{
		get
		{
			return "新着コンテンツ";
		}
	}
	public override string category_name_EN
	{
		get
		{
			return "New content";
		}
	}

	public override string circle_logo_image_url
	{
		get
		{
			return "new.png";
		}
	}

	public override string category_id
	{
		get
		{
			return "50000";
		}
	}

	public override Constants.CategoryButtonKind category_kind
	{
		get
		{
			return Constants.CategoryButtonKind.New;
		}
	}
}

/// <summary>
/// Fixed entry for the recommended category; CreateDefaultCategory has no case for Recommend, so
/// the list panel never creates it.
/// </summary>
public class RecommendCategoryData : BaseCategoryButtonData
{
	public override string category_name_JA
	{
		get
		{
			return "おすすめコンテンツ";
		}
	}
	public override string category_name_EN
	{
		get
		{
			return "Recommend content";
		}
	}

	public override string circle_logo_image_url
	{
		get
		{
			return "recommend.png";
		}
	}

	public override string category_id
	{
		get
		{
			return "40000";
		}
	}

	public override Constants.CategoryButtonKind category_kind
	{
		get
		{
			return Constants.CategoryButtonKind.Recommend;
		}
	}
}
