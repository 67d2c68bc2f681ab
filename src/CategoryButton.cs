using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// カテゴリボタン（二眼のメニューでシナリオの下に並ぶ3Dのボタン）
/// 視線を当てるとプログレスが始まり、選択するとカテゴリを切り替える。カテゴリ名は視線が当たっている間だけ出す
/// </summary>
public class CategoryButton : MonoBehaviour
{
	// カテゴリのサムネイル（3Dボタン）
	[SerializeField]
	protected SpriteRenderer m_SpriteRenderer;

	// カテゴリのサムネイル（UIボタン）
	[SerializeField]
	protected Image m_Image;

	// カテゴリ名
	public Text CategoryTitle;

	// 視線・タップを受けるサムネイルのハンドラー
	public ObjectHandler CategoryThumbnail;

	public int categoryId { get; private set; }
	public string assetBundleUrl { get; private set; }
	public Constants.CategoryButtonKind Kind { get; private set; }

	/// <summary>
	/// カテゴリボタンの並び順
	/// </summary>
	public int CategoryIndex { get; set; }

	/// <summary>
	/// Set by Click and kept until the category switch ends (UnSelected) or the menu clears it.
	/// </summary>
	public bool IsSelected { get; private set; }

	public SpriteRenderer GetThumbnail
	{
		get { return m_SpriteRenderer; }
	}

	void Start()
	{
		// Runs after the creator has set the title, info and sprite, so Setup sees them.
		Setup();
	}

	/// <summary>
	/// 視線・タップのハンドラーを設定する
	/// </summary>
	public virtual void Setup()
	{
		CategoryThumbnail.OnPointerClickCallback = Click;
		CategoryThumbnail.SetUp(new ObjectHandler.Args(Hit, HitCancel), Constants.TriggerCategory.Thumbnail, Constants.CollisionType.Category, 0f, true);
		DeactiveCanvasRenderers();
	}

	/// <summary>
	/// 視線が当たった時。カテゴリ名を出してプログレスを始める
	/// </summary>
	void Hit()
	{
		foreach (CanvasRenderer canvasRenderer in GetComponentsInChildren<CanvasRenderer>())
		{
			canvasRenderer.cull = false;
		}

		ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
		progressCircle.SetNextHitType(Constants.HitButtonType.categoryButton);
		// The progress circle finds this button again through the GameObject and calls Click.
		progressCircle.StartProgress(gameObject);
	}

	/// <summary>
	/// 視線が外れた時。プログレスを止めてカテゴリ名を隠す
	/// </summary>
	public virtual void HitCancel()
	{
		ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
		progressCircle.StopProgress();
		DeactiveCanvasRenderers();
	}

	/// <summary>
	/// このボタンのカテゴリに切り替える
	/// </summary>
	public virtual void Click()
	{
		IsSelected = true;
		// Runs on the manager, so the switch goes on even if this button is hidden or destroyed.
		CategoryManager.Instance.StartCoroutine(CategoryManager.Instance.changeCategoryWithAnimation(this));
	}

	public void SetTitle(string title)
	{
		CategoryTitle.text = title;
	}

	/// <summary>
	/// カテゴリの情報を設定する
	/// </summary>
	/// <param name="id">カテゴリID</param>
	/// <param name="url">背景のアセットバンドルのURL</param>
	/// <param name="kind">カテゴリボタンの種類</param>
	public void SetCategoryInfo(int id, string url, Constants.CategoryButtonKind kind)
	{
		categoryId = id;
		assetBundleUrl = url;
		Kind = kind;
	}

	/// <summary>
	/// サムネイルのスプライトを設定する
	/// </summary>
	public void SetUISprite(Sprite sprite)
	{
		if (m_SpriteRenderer != null)
		{
			m_SpriteRenderer.sprite = sprite;
		}

		if (m_Image != null)
		{
			m_Image.sprite = sprite;
		}
	}

	/// <summary>
	/// サムネイルの表示と当たり判定を切り替える
	/// </summary>
	public void CategoryThumbnailEnable(bool enabled)
	{
		m_SpriteRenderer.enabled = enabled;
		CategoryTitle.enabled = enabled;
		CategoryThumbnail.GetComponent<Collider>().enabled = enabled;
	}

	public void EnabledHandler()
	{
		CategoryThumbnail.EnabledClickHandler();
		CategoryThumbnail.EnabledHitHandler();
	}

	public void DisabledHandler()
	{
		CategoryThumbnail.DisableClickHandler();
		CategoryThumbnail.DisableHitHandler();
	}

	/// <summary>
	/// サムネイルをフェードインで表示する
	/// </summary>
	public void FadeIn()
	{
		CategoryThumbnailEnable(true);

		Color color = m_SpriteRenderer.color;
		color.a = 0f;
		m_SpriteRenderer.color = color;
		color.a = 1f;
		DOTween.To(() => m_SpriteRenderer.color, c => m_SpriteRenderer.color = c, color, 0.2f);
	}

	public void UnSelected()
	{
		IsSelected = false;
	}

	/// <summary>
	/// カテゴリ名などのUIを描画しないようにする
	/// </summary>
	public void DeactiveCanvasRenderers()
	{
		foreach (CanvasRenderer canvasRenderer in GetComponentsInChildren<CanvasRenderer>())
		{
			canvasRenderer.cull = true;
		}
	}
}
