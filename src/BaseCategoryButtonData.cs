using UnityEngine;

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
