/*
 * Builds a row of category buttons around the camera and loads each button's circle logo into a
 * sprite cache keyed by uuid. LoadCategoryButtonsRoutine picks the single or multiple layout. It
 * creates the default buttons (All or New, then Downloaded when allowed and Paid when a paid
 * scenario exists), then one button per category, each awaited in turn through setCategoryButton.
 * Each button waits on StartLoadCategory, which loads the logo from the temporary cache, the data
 * path, the network or packaged assets. The outcome is signalled through the shared fields
 * IsComplate, IsRetry and m_LoadThumbnailInfo. On failure an offline dialog offers Retry, which
 * reloads the remembered url, so the shared fields rely on buttons being built one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.IO;
using System;
using Constants;
using VELDAZA.Dialog;

public class MakeCategoryButton : MonoBehaviour 
{
	/// <summary>
	/// Set by load callbacks on failure; setCategoryButton waits while it is set, and
	/// LoadCategoryThumbnail clears it after calling RetryStart when the next load begins.
	/// </summary>
	public bool IsRetry;
	/// <summary>
	/// False from the start of each thumbnail load until that load ends or finds an empty non-http
	/// url.
	/// </summary>
	private bool IsComplate;

	/// <summary>
	/// Holds the url and uuid of the last finished load and is null while a load runs; Retry reads
	/// it.
	/// </summary>
	private LoadThumbnailInfo m_LoadThumbnailInfo;
	private class LoadThumbnailInfo{
		public string url;
		public string uuid;
	}

	[SerializeField]
	private GameObject CategoryButtonPrefab;
	private float cameraAngle;
	public ImageLogger m_ImageLogger;

	private IEnumerator setCategoryButton(int rotation, CategoryData data,int index){
		yield return StartCoroutine(setCategoryButton(rotation, data.category_name, data.circle_logo_image_url, data.category_id.ToString(), data.asset_bundle_url, index, CategoryButtonKind.Default));
	}

	/// <summary>
	/// rotation is in degrees about Y. uuid must be an integer string because it goes through
	/// int.Parse.
	/// </summary>
	private IEnumerator setCategoryButton(int rotation,string name,string circleLogoImageUrl,string uuid,string assetBundleUrl,int index,CategoryButtonKind kind){
		GameObject btnGo = GameObject.Instantiate (CategoryButtonPrefab);
		CategoryButton btn = btnGo.GetComponent<CategoryButton> ();
		btnGo.transform.SetParent (this.transform, false);
		btn.SetTitle(name);

		btn.CategoryIndex = index;
		btn.SetCategoryInfo ( int.Parse(uuid), assetBundleUrl, kind);

//      座標決め
		int interval = -20;

		Vector3 pos = btnGo.transform.position;

		// Example: a button at (0, 0, 1) turned by 30 degrees becomes (0.5, 0, 0.866).
		pos =  Quaternion.Euler(0,rotation,0) * pos;

		float posx;

		if ( pos.x < 0 ) {
			posx = -Mathf.Pow(Math.Abs(pos.x), 1.5f);
		} else {
			posx = Mathf.Pow(pos.x, 1.5f);
		}
//Generated  Category Buttons  Position
		btnGo.transform.position = new Vector3(pos.x,interval * 1f * 0.08f-0.7f,-pos.z);

		btnGo.transform.LookAt(MenuContext.Instance.MainCamera.transform);
		btnGo.transform.Rotate(0,180,0);
		btnGo.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);

		// Registered before its sprite loads, so the list order matches creation order.
		CategoryManager.Instance.CategoryButtons.Add(btn);

		yield return StartCoroutine (StartLoadCategory (circleLogoImageUrl,uuid));

		// Waits while either retry flag is set; the Retry path clears IsRetry when its reload
		// begins.
		while ( HttpConnector.Instance.IsRetry || IsRetry ) {
			yield return null;
		}

		// A missing sprite is only logged, and the button gets no sprite from here.
		if ( CategoryManager.Instance.CategorySprites.ContainsKey (uuid) ) {
			UnityEngine.Sprite sprite = CategoryManager.Instance.CategorySprites [uuid];
			btn.SetUISprite (sprite);
		} else	{
			Debug.LogErrorFormat ("uuidに該当するCategorySpriteがみつかりません : {0} ", uuid);
		}
		btnGo.GetComponent<CategoryButton>().CategoryThumbnailEnable(false);
	}

	IEnumerator StartLoadCategory(string url,string uuid){
		m_LoadThumbnailInfo = null;
		if (HttpConnector.Instance.IsRetry) {
			yield return new WaitForSeconds (1);
		}
		yield return  StartCoroutine (LoadCategoryThumbnail(url,uuid));
		// Waits for LoadCategoryThumbnail to set IsComplate; an empty url sets it without a load.
		while (!IsComplate) {
			yield return null;
		}
		// Recorded only after the load ends, so a Retry from the dialog reuses exactly this url
		// and uuid.
		m_LoadThumbnailInfo = new LoadThumbnailInfo ();
		m_LoadThumbnailInfo.url = url;
		m_LoadThumbnailInfo.uuid = uuid;
		// The dialog's Retry starts a separate coroutine, and this one ends either way.
		if (IsRetry) {
			LoadingView.Instance.HideLoading ();
			DialogManager.Instance.ShowOfflineDialog (Retry);
		}else{
			yield break;
		}
	}


	/// <summary>
	/// Relies on m_LoadThumbnailInfo, which StartLoadCategory sets before it shows the dialog.
	/// </summary>
	public void Retry(){
		LoadingIndicator.Args loadingArgs = new LoadingIndicator.Args (null,null,null,LoadingView.Instance.LoadingVisible,null);
		LoadingView.Instance.SetLoadingArgs ( loadingArgs , true );
		LoadingView.Instance.ShowLoading ();
		StartCoroutine (StartLoadCategory (m_LoadThumbnailInfo.url, m_LoadThumbnailInfo.uuid));
		
	}

    public void ActiveCallback() 
    {
        MenuContext.Instance.ValidCameraCollision(false);

        var circle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        // The dot is shown only for LensType.Two.
        if ( MenuContext.Instance.GetLensType == LensType.Two )
            circle.ShowDot();
    }

    public void setCameraAngle(float angle)
    {
        cameraAngle = angle;
    }

	public IEnumerator LoadCategoryButtonsRoutine (List<CategoryData> categories) {

		bool oneCategory = false;

		m_ImageLogger = new ImageLogger ();

		if (categories == null) {
			yield break;
		}
		// Only a count of exactly one takes the single layout; an empty list goes to the multiple
		// layout and gets only the default buttons.
		if ( categories.Count <= 1 && categories.Count == 1 ) {//  １つの法も考慮
			CategoryManager.Instance.IsOneCategory = true;
			oneCategory=true;
		}

		if (categories != null) {
			if (oneCategory == true) {
				yield return StartCoroutine (SingleCreateCategory (categories[0]));	
			} else {
				yield return StartCoroutine (MultipleCreateCategory (categories));	
			}
		}

		m_ImageLogger.Dump ();

		yield return null;
	}

	protected IEnumerator SingleCreateCategory(CategoryData category){
		int categoryCount = 1;
		int currentCategoryCount = 0;
		// With categoryCount 1 the rotation is -index * 20 + 10, so All sits at 10 degrees,
		// Downloaded at -10 and Paid at -30 when both are made. No button is made from the
		// category itself.
		yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.ALL));

		currentCategoryCount++;
//		一つの時はAllボタンと同様の動作（タップで直接パネルがでる）になる。

		if (IsDownloadButton () == true) {
			yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.DownLoaded));
			currentCategoryCount++;

		}
		if (MainPlayer.Instance.ExistPaidScenario == true) {
			yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.Paid));
			currentCategoryCount++;
		}
	}


	private IEnumerator CreateDefaultCategory(int currentCount,int categoryCount,CategoryButtonKind kind){
		BaseCategoryButtonData buttonData = null;
		switch (kind) {
			case CategoryButtonKind.ALL:
				buttonData = new AllCategoryData ();
				break;
			case CategoryButtonKind.DownLoaded:
				buttonData = new DownloadedCategoryData ();
				break;
			case CategoryButtonKind.New:
				buttonData = new NewCategoryData ();
				break;
			case CategoryButtonKind.Paid:
				buttonData = new PaidContentCategoryData ();
				break;
		}

		// Every default button gets the app-wide asset bundle url.
		string appAssetURL = MainPlayer.Instance.appData.asset_bundle_url;

		yield return StartCoroutine(setCategoryButton (-currentCount * 20 + categoryCount * 10 , buttonData.GetCategoryName(), buttonData.circle_logo_image_url , buttonData.category_id,appAssetURL, currentCount,buttonData.category_kind ) );

	}

	protected IEnumerator MultipleCreateCategory(List<CategoryData> categories)
	{
		int categoryCount = categories.Count;
		int currentCategoryCount = 0;

		// categoryCount counts only the categories while the index also advances over default
		// buttons. With 4 categories and both optional buttons, indices 0 to 6 give 40, 20, 0,
		// -20, -40, -60 and -80 degrees.
		yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.New));
        currentCategoryCount++;

		//ダウンロードボタン作成
		if (IsDownloadButton () == true) {
			yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.DownLoaded));
			currentCategoryCount++;

        }
		//ペイドコンテンツボタン作成
		if (MainPlayer.Instance.ExistPaidScenario == true) {
			yield return StartCoroutine (CreateDefaultCategory (currentCategoryCount, categoryCount, CategoryButtonKind.Paid));
            currentCategoryCount++;
		}

//カテゴリーボタン作成
        for(int i = 0; i < categories.Count; i++)
        {
            var category = categories[i];
            yield return StartCoroutine(setCategoryButton( -currentCategoryCount * 20 + categoryCount * 10, category, currentCategoryCount));
			currentCategoryCount++;
        }
	}

	/// <summary>
	/// False if the first network check found no connection, or if this device acts as a network
	/// client or server.
	/// </summary>
	protected bool IsDownloadButton(){
		bool ret = true;

		bool isNetworkNotReachable = JSONManager.Instance.FirstnetworkIsNotReachable;
		if (isNetworkNotReachable == true)
        {
			ret = false;
		}
		//Wifi回線になっていたらダウンロードやルーミングのボタンを出さない
		if (MenuContext.Instance.NetworkClient == true)
		{
			ret = false;
		}
		if (MenuContext.Instance.NetworkSever == true)
		{
			ret = false;
		}
		return ret;
	}
	


	public void ConvertSprite(Texture2D texture , Vector2 pivot , string uuid){
		// Uses the whole texture; the pivot is relative to that rect, so (0.5, 0.5) is its centre.
		// A later sprite for the same uuid replaces the earlier one.
		UnityEngine.Sprite sprite = UnityEngine.Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), pivot);
		Dictionary<string , UnityEngine.Sprite> spriteBank = CategoryManager.Instance.CategorySprites;

		if (spriteBank .ContainsKey (uuid)) {
			spriteBank [uuid] = sprite;
		} else {
			spriteBank.Add (uuid, sprite);
		}
	}


	private IEnumerator LoadCategoryThumbnail(string url , string uuid){
		if (IsRetry == true) {
			HttpConnector.Instance.RetryStart ();
			IsRetry = false;
		}

		// The loop below waits until a callback clears this: success clears it through
		// ResultSprite, and failure sets IsRetry and clears it directly.
		bool networkwait = true;
		IsComplate = false;
		LocalFilePaths paths = new LocalFilePaths ();

		string filename = Path.GetFileName (url);

		// An http url is loaded from the temporary cache if the file exists there, else from the
		// data path, else downloaded.
		if (url != null && url.StartsWith ("http")) {
			if(string.IsNullOrEmpty(url))
			{
				Debug.LogError ("url not Emplty Error");
				yield break;
			}
			if ( File.Exists(paths.TemporaryCachePath + filename) == true ) {// Log追加
				m_ImageLogger.AppenFormat("categoryサムネイル TemporaryCatchローカルダウンロード : {0}{1}",paths.DataPath,filename);

				var local = new LocalTextureLoader ();
				local.TexCallback = (Constants.HttpStatus status, Texture2D tex) => {
					bool isLoaded = ResultSprite ( status,  tex,  uuid , ref networkwait);
					if ( isLoaded == false ){
						IsRetry=true;
						networkwait = false;
					}
				};
				local.RequestLocalTexture(paths.TemporaryCacheWWWPath , filename );

			}else if ( File.Exists(paths.DataPath + filename) == true ) {// Log追加
				m_ImageLogger.AppenFormat("categoryサムネイル dataローカルダウンロード : {0}{1}",paths.DataPath,filename);

				var local = new LocalTextureLoader ();
				local.TexCallback = (Constants.HttpStatus status, Texture2D tex) => {
					bool isLoaded = ResultSprite ( status,  tex,  uuid , ref networkwait);
					if ( isLoaded == false ){
						IsRetry=true;
						networkwait = false;
					}
				};
				local.RequestLocalTexture(paths.DataWWWPath , filename );
			}else{
				m_ImageLogger.AppenFormat("categoryサムネイル API Download : {0}",url);

				var api = new ApiTextureLoader ();
				api.TexCallback = (Constants.HttpStatus status, Texture2D tex) => {
					bool isLoaded = ResultSprite ( status,  tex,  uuid , ref networkwait);
					if ( isLoaded == false ){
						IsRetry=true;
						networkwait = false;
					}
				};
				api.m_RetryCallback = () => {
					IsRetry=true;
					networkwait = false;
				};
				api.RequestTexture(url );
			}
		} else {
			// An empty url sets IsComplate at once so StartLoadCategory does not wait on it.
			if(string.IsNullOrEmpty(url))
			{
				Debug.LogError ("url not Emplty Error");
				IsComplate = true;
				yield break;
			}

			// Android location of the packaged assets inside the APK, read through the jar:file
			// scheme.
			string localRootPath = "jar:file://" + Application.dataPath + "!/assets/";

			m_ImageLogger.AppenFormat("categoryサムネイル Streamingローカルダウンロード : {0}{1}",localRootPath,filename);

			var local = new LocalTextureLoader ();
			local.TexCallback = (Constants.HttpStatus status, Texture2D tex) => {
				bool isLoaded = ResultSprite ( status,  tex,  uuid , ref networkwait);
				if ( isLoaded == false ){
					IsRetry=true;
					networkwait = false;
				}
			};
			local.m_RetryCallback = () => {
				IsRetry=true;
				networkwait = false;
			};
			local.RequestLocalTexture(localRootPath , filename );

		}

		while(networkwait)
		{
			yield return null;
		}

		IsComplate = true;
	}

	/// <summary>
	/// Succeeds only for a Success status with a non-null texture, which stores the sprite and
	/// clears wait. Otherwise it returns false without touching wait, leaving the callers to set
	/// IsRetry and stop waiting.
	/// </summary>
	private bool ResultSprite(Constants.HttpStatus status, UnityEngine.Texture2D tex , string uuid , ref bool wait){
		if ( status != HttpStatus.Success) {	
			return false;
		}

		if (tex != null) {
			ConvertSprite (tex, new Vector2 (0.5f, 0.5f), uuid);
		} else {
			return false;
		}
		wait = false;
		return true;
	}
}
