/*
 * Shows category buttons in pages of ten and lets the user page through them. ShowPanel starts
 * ShowPanelAsync, which rebuilds the buttons through SetupCategoryButtonForListPanel and
 * CreateCategorys, then shows the panel, turns off other menu input and sets up the arrows and
 * page dots; HidePanel undoes those menu changes. The first page holds the default buttons
 * followed by catalogue entries, and later pages, built by ExecuterCategoryButton, skip Page × 10
 * minus the default count. The live buttons are kept in
 * CategoryManager.Instance.CategoryListButtons, which each rebuild replaces.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class CategoryListPanel : MonoBehaviour
{
    /// <summary>
    /// Buttons per page, default buttons included; it drives the first-page take, the later-page
    /// skip and the arrow checks.
    /// </summary>
    public const int PageForButtonLimit =10;

    //  ボタンのインスタンスを生成するときの親になるオブジェクト
    public Transform ButtonParent;

    /// <summary>
    /// Number of default buttons on the first page, set by CreateCategorys in the several-category
    /// case; later pages subtract it from their skip so that no catalogue entry is dropped or
    /// repeated.
    /// </summary>
    public int DefaultCategoryCount;

    // 現在のページ
    public int Page { get; private set; }

    // カテゴリ数
    public int CategoryTotalCount { get; private set; }


    public bool IsShow { get; private set; }

    // 枠線
    [SerializeField]
    private Image FrameLine = null;

    // カテゴリタイトル
    [SerializeField]
    private Text Title = null;

    // 閉じるボタン
    [SerializeField]
    private CategoryListUIButton CloseButton = null;

    // 次ページボタン
    [SerializeField]
    private CategoryListUIButton RightButton = null;

    // 前ページボタン
    [SerializeField]
    private CategoryListUIButton LeftButton = null;

    [SerializeField]
    private GameObject BlockingSheet = null;

    /// <summary>
    /// Set true once SetupCategoryButtonForListPanel has built the buttons; ShowPanelAsync waits
    /// for it.
    /// </summary>
    public bool IsCreate { get; private set; }

    public bool IsOpen { get; private set; }

    [SerializeField]
    private Pageination m_Pageinnation = null;

    public PageinnationDotInfo DotInfo;

    [System.Serializable]
    public class PageinnationDotInfo
    {
        public float Spacing = 20f;
    }

    public Image Background;

    [SerializeField]
    private Image CategoryListTransitionSprite;

    /// <summary>
    /// Prefab instantiated for every button, default or catalogue; it must carry a
    /// CategoryListButton component.
    /// </summary>
    [SerializeField]
    private GameObject CategoryButtonPrefab2;


    /// <summary>
    /// Starts hidden with no arrows or close image, on page 0, with nothing built.
    /// </summary>
    void Awake()
    {
        HideUIPanel();
        ArrowButtonsEnabled(false, false);
        CloseButton.SetImageEnabled(false);
        Page = 0;
        CategoryTotalCount = 0;
        IsCreate = false;
        IsOpen = false;

        //端末の言語に合わせて、表示するカテゴリーリストのタイトル変更
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            Title.text = "カテゴリ一覧";
        }
        else
        {
            Title.text = "Categories";
        }
    }

    /// <summary>
    /// カテゴリー一覧Panelを非表示する
    /// </summary>
    void HideUIPanel()
    {
        BlockingSheet.SetActive(false);
        Background.enabled = false;
        Title.enabled      = false;
        IsShow = false;
        FrameLine.enabled  = false;
        // Hiding also clears IsOpen, while showing leaves IsOpen to ShowPanel.
        IsOpen = false;
    }

    /// <summary>
    /// カテゴリー一覧Panelを表示する
    /// </summary>
    void ShowUIPanel()
    {
        BlockingSheet.SetActive(true);
        Background.enabled = true;
        Title.enabled      = true;
        IsShow = true;
        FrameLine.enabled  = true;
    }

    /// <summary>
    /// 閉じる・左右ボタンのハンドラを設定する
    /// </summary>
    public void SetupUIButtonHandler()
    {
        CloseButton.SetupHandler();
        RightButton.SetupHandler();
        LeftButton.SetupHandler();
    }

    public void HidePanel()
    {
        HideUIPanel();
        ArrowButtonsEnabled(false, false);
        CloseButton.SetImageEnabled(false);
        MenuContext.Instance.UIButtonCanvasEnabled(true, Constants.UIButtonCanvasShowType.CategoryList);
        MenuContext.Instance.SettingMenuGroup.ToggleButton(true);
        MenuContext.Instance.ValidCameraCollision(true);
        var listcategories = CategoryManager.Instance.CategoryListButtons;
        // Buttons are only hidden here, not destroyed; the next SetupCategoryButtonForListPanel
        // disposes them.
        m_Pageinnation.DeleteDot();

        listcategories.ForEach(item=>
        {
            item.HideUI();
        });
    }

    /// <summary>
    /// カテゴリーの設定と生成
    /// </summary>
    public IEnumerator SetupCategoryButtonForListPanel()
    {
        var manager = CategoryManager.Instance;
        // Buttons left from an earlier opening are disposed before the list is replaced.
        if (manager.CategoryListButtons != null && manager.CategoryListButtons.Count > 0)
        {
            manager.CategoryListButtonDispose();
        }
        manager.CategoryListButtons = new List<CategoryListButton>();
        //ボターンを生成と設定を行う
        CreateCategorys(true);
        yield return null;
        IsCreate = true;
    }

    /// <summary>
    /// 最初のページのカテゴリーボタンを生成する
    /// </summary>
    void CreateCategorys(bool isShow)
    {
        var manager = CategoryManager.Instance;
        var isNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;

        //最初のボタン生成時のカテゴリーボタンの数を決める
        var firstButtonCount = 0;

        // With one category, only the default buttons are made (All, then Downloaded and Paid when
        // allowed). CategoryTotalCount and DefaultCategoryCount are not set here, so after
        // ShowPanelAsync's reset the total is 0 and no arrows show.
        if (CategoryManager.Instance.IsOneCategory == true)
        {
            CreateDefaultCategory(isShow, Constants.CategoryButtonKind.ALL);
            if (!isNotReachable && IsDownloadButton())
            {
                CreateDefaultCategory(isShow, Constants.CategoryButtonKind.DownLoaded);
            }
            if (MainPlayer.Instance.ExistPaidScenario)
            {
                CreateDefaultCategory(isShow, Constants.CategoryButtonKind.Paid);
            }
        }
        else
        {
            //デフォルトボタンの先頭に「新規」カテゴリのボタンを作成する
            CreateDefaultCategory(isShow, Constants.CategoryButtonKind.New);
            firstButtonCount++;
            if (!isNotReachable && IsDownloadButton())
            {
                CreateDefaultCategory(isShow, Constants.CategoryButtonKind.DownLoaded);
                firstButtonCount++;
            }

            if (MainPlayer.Instance.ExistPaidScenario)
            {
                CreateDefaultCategory(isShow, Constants.CategoryButtonKind.Paid);
                firstButtonCount++;
            }

            // Catalogue entries fill the rest of the first page: with New and Paid made,
            // firstButtonCount is 2 and the first 8 entries are taken.
            var take = manager.CategoryList.Take(PageForButtonLimit - firstButtonCount).ToList();
            //カテゴリーリストのボタン生成を行う
            CreateCategory(take);
            // The total counts the default buttons too: 25 entries plus 2 defaults gives 27, which
            // the pagination and ShowArrowButton use.
            CategoryTotalCount = manager.CategoryList.Count + firstButtonCount;
            this.DefaultCategoryCount = firstButtonCount;
        }
    }

    /// <summary>
    /// True only when neither the NetworkClient nor the NetworkSever flag of MenuContext is set;
    /// together with a reachable first network check, it decides whether the Downloaded button is
    /// made.
    /// </summary>
    public bool IsDownloadButton()
    {
        bool isAdd = true;

        if (MenuContext.Instance.NetworkClient)
        {
            isAdd = false;
        }

        if (MenuContext.Instance.NetworkSever)
        {
            isAdd = false;
        }
        
        return isAdd;
    }

    public void ShowArrowButton()
    {
        // cnt is the number of buttons from this page onward. With 27 in total, page 0 gives 27,
        // which is more than 10, so only the right arrow shows; page 1 gives 17, so both show;
        // page 2 gives 7, so only the left arrow shows.
        int cnt = CategoryTotalCount - Page * PageForButtonLimit;
        if (Page == 0)
        {
            if (cnt >= 0 && cnt <= PageForButtonLimit)
            {
                ArrowButtonsEnabled(false, false);
            }
            else
            {
                ArrowButtonsEnabled(true, false);
            }
        }
        else if (Page >= 1)
        {
            if (cnt >= 0 && cnt <= PageForButtonLimit)
            {
                ArrowButtonsEnabled(false, true);
            }
            else
            {
                ArrowButtonsEnabled(true, true);
            }
        }
        m_Pageinnation.SetPageDot(Page);
    }

    void CreateDefaultCategory(bool show, Constants.CategoryButtonKind kind)
    {
        BaseCategoryButtonData data = null;

        // Callers in this class pass only the four kinds handled here.
        switch (kind)
        {
            case Constants.CategoryButtonKind.ALL:
                data = new AllCategoryData();
                break;
            case Constants.CategoryButtonKind.DownLoaded:
                data = new DownloadedCategoryData();
                break;
            case Constants.CategoryButtonKind.New:
                data = new NewCategoryData();
                break;
            case Constants.CategoryButtonKind.Paid:
                data = new PaidContentCategoryData();
                break;
        }

        var manager = CategoryManager.Instance;

        var buttoObj = GlobalUtil.InstantiateGO(CategoryButtonPrefab2, ButtonParent.gameObject);

        var categoryButton = buttoObj.GetComponent<CategoryListButton>();
        // Default buttons take their numeric id from the fixed data, such as 50000 for New, and
        // the app's asset bundle URL rather than a catalogue one.
        categoryButton.SetCategoryInfo(int.Parse(data.category_id), MenuContext.Instance.AppAssetBundleURL, data.category_kind);
        //カテゴリーのIDにあったSprite取得
        if (manager.CategorySprites.ContainsKey(data.category_id))
        {
            categoryButton.SetUI(data.GetCategoryName(), manager.CategorySprites[data.category_id], HidePanel, show);
        }
        else
        {
            Debug.LogError("該当するカテゴリーspriteが存在しないためUIが設定できません");
        }
        manager.CategoryListButtons.Add(categoryButton);
    }

    /// <summary>
    /// 指定した時に右矢印・左矢印のボタンを表示/非表示
    /// </summary>
    /// <param name="right"></param>
    /// <param name="left"></param>
    public void ArrowButtonsEnabled(bool right, bool left)
    {
        RightButton.SetImageEnabled(right);
        LeftButton.SetImageEnabled(left);
    }

    public IEnumerator ExecuterCategoryButton(int pageAmout)
    {
        // Page moves by the arrow's step, +1 or -1; the arrow handler disposes the old buttons
        // before this runs.
        Page += pageAmout;
        var manager = CategoryManager.Instance;
        CategoryManager.Instance.CategoryListButtons = new List<CategoryListButton>();
        if (Page >= 1)
        {
            //リストの先頭からどこまでの数か
            var skipCount = Page * PageForButtonLimit - DefaultCategoryCount;
            var categoryList = manager.CategoryList.Skip(skipCount).Take(PageForButtonLimit).ToList();
            CreateCategory(categoryList);
        }
        else
        {
            // Page 0 rebuilds the default buttons too, which recomputes the total and the default
            // count.
            CreateCategorys(true);
        }

        ShowArrowButton();

        yield return null;
    }

    /// <summary>
    /// カテゴリーリストのボタン生成
    /// </summary>
    public void CreateCategory(List<CategoryData> list)
    {
        var manager = CategoryManager.Instance;
        foreach (var categoryData in list)
        {
            var buttoObj = GlobalUtil.InstantiateGO(CategoryButtonPrefab2, ButtonParent.gameObject);

            var categoryButton = buttoObj.GetComponent<CategoryListButton>();
            categoryButton.SetCategoryInfo(categoryData.category_id, categoryData.asset_bundle_url, Constants.CategoryButtonKind.Default);
            //カテゴリーのIDにあったSprite取得 (none when its sprite is missing)
            Sprite sprite;
            manager.CategorySprites.TryGetValue(categoryData.category_id.ToString(), out sprite);
            categoryButton.SetUI(categoryData.category_name, sprite, HidePanel, true);

            CategoryManager.Instance.CategoryListButtons.Add(categoryButton);
        }
    }

    /// <summary>
    ///カテゴリー一覧Panelを表示
    /// </summary>
    public void ShowPanel()
    {
        // When the panel is already showing, no rebuild starts; the no-data message is hidden
        // either way.
        if (!IsShow)
        {
            IsOpen = true;
            StartCoroutine(ShowPanelAsync());
        }

        MenuContext.Instance.noDataMessage.HideMessage();
    }

    /// <summary>
    /// カテゴリー一覧Panelを非同期表示
    /// </summary>
    IEnumerator ShowPanelAsync()
    {
        // Reset before the rebuild so that the page and total come only from the new buttons.
        IsCreate = false;
        Page = 0;
        CategoryTotalCount = 0;
        yield return StartCoroutine(SetupCategoryButtonForListPanel());
        // SetupCategoryButtonForListPanel sets IsCreate at its end, so this loop normally ends at
        // once.
        while (!IsCreate)
        {
            yield return null;
        }

        SetupUIButtonHandler();
        // Pending menu collisions are cancelled, and the button canvas, settings toggle and camera
        // collision are turned off until HidePanel turns them back on.
        CollisionManager.Instance.MenuCollision.CancelAll();
        ShowUIPanel();
        MenuContext.Instance.UIButtonCanvasEnabled(false, Constants.UIButtonCanvasShowType.CategoryList);
        MenuContext.Instance.SettingMenuGroup.ToggleButton(false);
        MenuContext.Instance.ValidCameraCollision(false);
        ShowArrowButton();

        // The pagination gets the total and the page size, for example 27 and 10, together with
        // the inspector spacing.
        m_Pageinnation.Setup(CategoryTotalCount, PageForButtonLimit, DotInfo.Spacing);
        CloseButton.SetImageEnabled(true);

        var listcategories = CategoryManager.Instance.CategoryListButtons;

        listcategories.ForEach(item=>
        {
            item.ShowUI();
        });
    }
}
