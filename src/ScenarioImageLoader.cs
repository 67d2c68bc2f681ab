/*
 * Loads thumbnail textures for scenarios, contents and serial strips and records where each image
 * came from. Each Load method looks first in the temporary cache path, then the data path, and
 * downloads through the API only when neither file exists and the first network check did not
 * report unreachable. Each load runs as a coroutine wrapped with Observable.FromCoroutine. The
 * caller waits with WaitWhile until the subscription fires, while each executer polls a local flag
 * that its loader callback clears. Retry state is shared through IsRetry, IsRetryStart and
 * m_LoadParameter, so an offline dialog can call Retry to repeat the last API request while the
 * first coroutine stays parked. SetUp must run before any Load method, because it creates the
 * m_ImageLogger they write to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDAZA.Unity.Texture;
using UniRx;
public class ScenarioImageLoader : MonoBehaviour
{

    /// <summary>
    /// Picks where SetImageInfo records a load: Serial goes to m_SerialSprites by id, Contents is
    /// appended to m_ContentInfos, and Scenario and Texture record nothing.
    /// </summary>
    public enum LoadSpriteType
    {
        Serial,
        Contents,
        Scenario,
        Texture
    }
    public enum RenderType
    {
        MeshRenderer,
        Sprite
    }

    //シナリオサムネイル縦横
    public const int	Thumbnail_Width		= 320;
    /// <summary>
    /// Used both as the slice size in GetSerialSprites and as the minimum size below which loads
    /// log a warning or error.
    /// </summary>
    public const int	Thumbnail_Height	= 240;
    /// <summary>
    /// Holds the arguments of the latest API load so Retry can repeat it; every API executer
    /// overwrites it, so only the most recent request is retried.
    /// </summary>
    private LoadImageAPIParameter m_LoadParameter;

	public ImageLogger m_ImageLogger;
	public Dictionary<string, TextureInfo> m_SerialSprites;
	public List<TextureInfo> m_ContentInfos;
	/// <summary>
	/// Set by a loader's retry callback and cleared by the next successful callback; while it is
	/// true, executers stay in their while(IsRetry) loop, and the next API executer waits one
	/// second first.
	/// </summary>
	public bool IsRetry {get;set;}
	/// <summary>
	/// Set only when an API load succeeds while a retry is pending; reset here only by SetUp.
	/// </summary>
	public bool IsRetryStart = false;

	private const string SCENARIO_THUMBNAIL_LOAD_ERROR_MESSAGE = "シナリオサムネイルの生成に失敗しました";
	private const string CONTENT_THUMBNAIL_LOAD_ERROR_MESSAGE = "Contentサムネイルの生成に失敗しました";
	private const string SERIAL_THUMBNAIL_LOAD_ERROR_MESSAGE = "動画の切り出しサムネイルの生成に失敗しました。";


	/// <summary>
	/// Creates the logger and clears both retry flags; the Load methods call m_ImageLogger, so this
	/// must run first.
	/// </summary>
	public void SetUp()
	{
		m_ImageLogger =new ImageLogger();
		IsRetry = false;
		IsRetryStart = false;
	}

    /// <summary>
    /// Requests the image and polls networkwait every frame. A Success callback or the retry
    /// callback clears the flag, but other statuses fall to default and leave it set, so the
    /// coroutine keeps waiting. On retry it shows the offline dialog wired to Retry and parks until
    /// a later successful request clears IsRetry.
    /// </summary>
    IEnumerator ExecuterApiTextureLoad(IObserver<ImageResponseParam> observer, 
                                       string imageUrl, string uuid , ScenarioImageLoader.LoadSpriteType type, Action<Texture2D,string> CompleteCallback,string errorLog) 
    {

        //リトライ中なら一旦ウエイト
        if(IsRetry)
        {
            // Gives the connection a second before HttpConnector restarts its retry.
            yield return new WaitForSeconds(1f);
            SingletonMonoBehaviour<HttpConnector>.Instance.RetryStart();
        }
        // Saved before the request so Retry can rebuild the same call from the dialog.
        m_LoadParameter = new LoadImageAPIParameter();
        m_LoadParameter.imageUrl = imageUrl;
        m_LoadParameter.uuid = uuid;
        m_LoadParameter.type = type;
        m_LoadParameter.CompleteCallback = CompleteCallback;
        m_LoadParameter.errorLog = errorLog;   

		bool networkwait = true;
        ApiTextureLoader loader = new ApiTextureLoader ();
        string filename = PathUtility.GetImageFileName(imageUrl);

        ImageResponseParam param = new ImageResponseParam();
        // Runs from the loader, possibly several frames later; it captures the locals of this
        // coroutine, which the polling loop then reads.
        loader.TexCallback = (status,tex) => {
            switch(status){
            case Constants.HttpStatus.Success:
            {
                //サムネイル生成コールバック
                if(tex != null)
                {
                    if(CompleteCallback!=null)
                    {
                    CompleteCallback(tex,filename);
                        // Nulling the captured delegate makes the callback fire at most once for
                        // this coroutine.
                        CompleteCallback = null;
                    }
                    param.texture2D = tex;
                    // The API path records the image URL as the path, while the local executers
                    // record the www directory path.
                    SetImageInfo(filename,uuid,imageUrl,type);
                }
                else
                {
                    Debug.LogError(errorLog);
                }

                networkwait = false;
                if(IsRetry)
                {
                    IsRetryStart = true;
                    // A success while retrying closes the retry: the menu is told to return, and
                    // clearing IsRetry also releases any earlier coroutine parked in its
                    // while(IsRetry) loop. That earlier coroutine then emits its own param, which
                    // holds a texture only if its own request succeeded.
                    MenuContext.Instance.GetMenuController.RetryReturn();
                    IsRetry = false;
                }
            break;
            }
            default:
            break;
            }

        };

        loader.m_RetryCallback = () => {
            IsRetry = true;
            networkwait = false;
        };

        loader.RequestTexture(imageUrl);
		while(networkwait)
		{
            yield return null;
        }

        if(IsRetry)
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            VELDAZA.Dialog.DialogManager.Instance.ShowOfflineDialog(Retry);
        }
        while(IsRetry)
        {
            yield return null;
        }
        // Both ways out of the first loop set networkwait to false, so Complete is true whenever
        // this line is reached.
        param.Complete = !networkwait;
        observer.OnNext(param);
        observer.OnCompleted();
    }

    /// <summary>
    /// Same flow as the overload above, but it reports a bool and gives no texture to the caller. A
    /// null texture is only logged, and OnNext and OnCompleted still run after the loops.
    /// </summary>
    IEnumerator ExecuterApiTextureLoad(IObserver<bool> observer, 
                                       string imageUrl, string uuid , ScenarioImageLoader.LoadSpriteType type, Action<Texture2D,string> CompleteCallback,string errorLog) 
    {

        //リトライ中なら一旦ウエイト
        if(IsRetry)
        {
            yield return new WaitForSeconds(1f);
            SingletonMonoBehaviour<HttpConnector>.Instance.RetryStart();
        }
        // Retry calls this overload, so a retry writes the same values back into m_LoadParameter.
        m_LoadParameter = new LoadImageAPIParameter();
        m_LoadParameter.imageUrl = imageUrl;
        m_LoadParameter.uuid = uuid;
        m_LoadParameter.type = type;
        m_LoadParameter.CompleteCallback = CompleteCallback;
        m_LoadParameter.errorLog = errorLog;   

		bool networkwait = true;
        ApiTextureLoader loader = new ApiTextureLoader ();

        string filename = PathUtility.GetImageFileName(imageUrl);

        loader.TexCallback = (status,tex) => {
            switch(status){
            case Constants.HttpStatus.Success:
            {
                //サムネイル生成コールバック
                if(tex != null)
                {
                    if(CompleteCallback!=null)
                    {
                    CompleteCallback(tex,filename);
                        CompleteCallback = null;
                    }
                    SetImageInfo(filename,uuid,imageUrl,type);
                }
                else
                {
                    Debug.LogError(errorLog);
                }

                networkwait = false;
                if(IsRetry)
                {
                    IsRetryStart = true;
                    MenuContext.Instance.GetMenuController.RetryReturn();
                    IsRetry = false;
                }

            break;
            }
            default:
            break;
            }

        };

        loader.m_RetryCallback = () => {
            IsRetry = true;
            networkwait = false;
        };

        loader.RequestTexture(imageUrl);
		while(networkwait)
		{
            yield return null;
        }

        if(IsRetry)
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            VELDAZA.Dialog.DialogManager.Instance.ShowOfflineDialog(Retry);
        }
        while(IsRetry)
        {
            yield return null;
        }
            
		// Reports true once the loops end, whether or not a texture arrived.
		observer.OnNext(!networkwait);
        observer.OnCompleted();
    }


    /// <summary>
    /// Loads a file already on disk through LocalTextureLoader and hands the texture back in the
    /// param. CompleteCallback is never called here. SetImageInfo runs on Success even when the
    /// texture is null. Error and ReachableError are only logged and leave networkwait set.
    /// </summary>
    public IEnumerator ExecuterLocalTextureLoad(IObserver<ImageResponseParam> observer, 
                                       string filename, string wwwPath, string uuid , ScenarioImageLoader.LoadSpriteType type, Action<Texture2D,string> CompleteCallback,string errorLog) 
    {
		bool networkwait = true;
        LocalTextureLoader loader = new LocalTextureLoader ();
        ImageResponseParam param = new ImageResponseParam();
        loader.TexCallback = (status,tex) => {
            switch(status){
            case Constants.HttpStatus.Success:
            {
                //サムネイル生成コールバック
                if(tex != null)
                {
                        param.texture2D = tex;
                    // A 300x240 texture, for example, is still returned and only logged, because
                    // 300 is below the 320 minimum width.
                    if(tex.width < Thumbnail_Width || tex.height < Thumbnail_Height)
                    {
                            Debug.LogFormat("生成したテクスチャが小さいです : {0} type : {1} width : {2} height : {3}",filename,type.ToString(),tex.width,tex.height);
                    }
                }
                else
                {
                    Debug.LogError(errorLog);
                }

                networkwait = false;
                if(IsRetry)
                {
                    // Local loads clear IsRetry on success without telling the menu controller,
                    // unlike the API path.
                    IsRetry = false;
                }
                SetImageInfo(filename,uuid,wwwPath,type);
                      

            break;
            }
            case Constants.HttpStatus.Error:
                    Debug.LogError("error");                
                    break;
            case Constants.HttpStatus.ReachableError:
                    Debug.LogError("ReachableError");
                    break;
            default:
            break;
            }

        };

        loader.m_RetryCallback = () => {
            IsRetry = true;
            networkwait = false;
        };

        loader.RequestLocalTexture(wwwPath,filename);
		while(networkwait)
		{
            yield return null;
        }

        if(IsRetry)
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            VELDAZA.Dialog.DialogManager.Instance.ShowOfflineDialog(Retry);
        }
        while(IsRetry)
        {
            yield return null;
        }


        // Complete is set unconditionally, so a null texture still reports completion.
        param.Complete = true;
   observer.OnNext(param);
        observer.OnCompleted();
    }

    /// <summary>
    /// Slices a horizontal strip into 320x240 frames from the left edge. The frame count uses
    /// integer division, so a 1000-pixel-wide texture gives 3 sprites and leaves its last 40 pixels
    /// unused. A texture narrower than 320 gives an empty list.
    /// </summary>
    public List<Sprite> GetSerialSprites(Texture2D texture)
    {
        //横幅を割って分割数を計算 
        int count = texture.width / Thumbnail_Width;
        List<Sprite> result = new List<Sprite>();

        for (int i = 0; i < count; i++)
        {
            //この書き方でxの半ピクが解消した
            //画像の横幅と生成したスプライトのWidthが違うとき、画像がズレて表示される。BUGとして現在残っている

            //画像の横幅を、シナリオサムネイルの横幅（320）で、切り取る
            int rectX = Thumbnail_Width * i;
            Sprite sprite = Sprite.Create(texture,
                                          new Rect(rectX, 0, Thumbnail_Width, Thumbnail_Height),
                                          Vector2.zero);
            //割り当てたSpriteを新しいリストに格納
            result.Add(sprite);
        }
        return result;
    }

    /// <summary>
    /// Used for serial thumbnails: it calls CompleteCallback once, records the file, then destroys
    /// a serial texture because only its name and path are kept. It always emits true, even after a
    /// null texture.
    /// </summary>
    IEnumerator ExecuterLocalTextureLoad(IObserver<bool> observer, 
                                       string filename, string wwwPath, string uuid , ScenarioImageLoader.LoadSpriteType type, Action<Texture2D,string> CompleteCallback,string errorLog) 
    {
        bool networkwait = true;
        LocalTextureLoader loader = new LocalTextureLoader ();
        loader.TexCallback = (status,tex) => {
            switch(status){
            case Constants.HttpStatus.Success:
            {
                //サムネイル生成コールバック
                if(tex != null)
                {
                    if(CompleteCallback!=null)
                    {
                        CompleteCallback(tex,filename);
                        CompleteCallback = null;
                    }
                    SetImageInfo(filename,uuid,wwwPath,type);

                    //シリアルなら読み込んだテクスチャを破棄
                    if(type == ScenarioImageLoader.LoadSpriteType.Serial)
                    {
                        // Runs after SetImageInfo has stored the file name and www path, so the
                        // serial image can be loaded again from disk later.
                        Destroy(tex);
                    }
                }
                else
                {
                    Debug.LogError(errorLog);
                }

                networkwait = false;
                if(IsRetry)
                {
                    IsRetry = false;
                }
            break;
            }
            case Constants.HttpStatus.Error:
                    Debug.LogError("ExecuterLocalTextureLoader error!");
                    break;
            case Constants.HttpStatus.ReachableError:
                    Debug.LogError("ExecuterLocalTextureLoader ReachableError!");
                    break;
            default:
            break;
            }

        };

        loader.m_RetryCallback = () => {
            IsRetry = true;
            networkwait = false;
        };

        loader.RequestLocalTexture(wwwPath,filename);
        while(networkwait)
        {
            yield return null;
        }

        if(IsRetry)
        {
            SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
            VELDAZA.Dialog.DialogManager.Instance.ShowOfflineDialog(Retry);
        }
        while(IsRetry)
        {
            yield return null;
        }

        observer.OnNext(true);
        observer.OnCompleted();
    }

	/// <summary>
	/// Wraps the whole texture with a bottom-left pivot; a texture smaller than the thumbnail size
	/// is logged as an error but its sprite is still returned.
	/// </summary>
	public Sprite SpriteCreate(Texture2D texture,string filename)
	{
		Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);

		if(sprite ==null || texture.width < ScenarioImageLoader.Thumbnail_Width || texture.height < ScenarioImageLoader.Thumbnail_Height)
		{
            Debug.LogErrorFormat ("シリアルのスプライトの生成に失敗！width {0} height {1} name {2}",texture.width,texture.height, filename);		
		}
		return sprite;
	}

	/// <summary>
	/// リトライ表示
	/// </summary>
	public void Retry()
	{
		// Shows the loading view, waits one second, then reruns the last API request from
		// m_LoadParameter; the result is subscribed to only to start the coroutine and is
		// otherwise ignored.
		MenuContext.Instance.ShowLoadingByMainMenu();
		IObservable<bool> ob = null;
		Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
		{
			ob = Observable.FromCoroutine<bool>((o) =>  ExecuterApiTextureLoad(o,m_LoadParameter.imageUrl
				,m_LoadParameter.uuid, m_LoadParameter.type,m_LoadParameter.CompleteCallback,m_LoadParameter.errorLog));
			ob.Subscribe();
		});
	}

    /// <summary>
    /// Loads a content thumbnail from the temporary cache, the data path or the API, in that order.
    /// An empty URL completes at once with no image. The loaded texture is destroyed as soon as it
    /// arrives, so only the sprite field and the entry in m_ContentInfos remain.
    /// </summary>
    public IEnumerator LoadContentsThumbnailAsync(IObserver<ImageResponseParam> observer, ContentsData data)
    {

        LocalFilePaths paths = new LocalFilePaths();
        bool isComplete = false;
		string filename = PathUtility.GetImageFileName(data.content_thumbnail_url);
		if(string.IsNullOrEmpty(data.content_thumbnail_url))
		{
            observer.OnNext(new ImageResponseParam() { Complete = true});
			observer.OnCompleted();
			yield break;
		}

		bool FirstnetworkIsNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;
		IObservable<ImageResponseParam> ob = null;
		ScenarioImageLoader.LoadSpriteType type = ScenarioImageLoader.LoadSpriteType.Contents;
		// Existence is checked on the plain file path, while the loader is given the www form of
		// the same folder.
		if(System.IO.File.Exists(paths.TemporaryCachePath + filename))
		{
			m_ImageLogger.AppenFormat("Contentサムネイル TemporaryCatchPathローカルダウンロード : {0}{1}",paths.TemporaryCachePath,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) =>  ExecuterLocalTextureLoad(o,filename,paths.TemporaryCacheWWWPath,data.content_id,type,CompleteContentsCallback,CONTENT_THUMBNAIL_LOAD_ERROR_MESSAGE));
		}
		else if (System.IO.File.Exists(paths.DataPath + filename))
        {
			m_ImageLogger.AppenFormat("Contentサムネイル DataPathローカルダウンロード : {0}{1}",paths.DataPath,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) =>	ExecuterLocalTextureLoad(o,filename,paths.DataWWWPath,data.content_id,type,CompleteContentsCallback,CONTENT_THUMBNAIL_LOAD_ERROR_MESSAGE));
		}
		else
		{
			//ファーストネット状況が通信外の時、コンテンツ404が返ってきていて空になる
			//そのままだと白シナリオになるため、処理をスキップさせる。
			if(FirstnetworkIsNotReachable)
			{
				observer.OnNext(new ImageResponseParam() { Complete = true});
				observer.OnCompleted();
				yield break;
			}
			m_ImageLogger.AppenFormat("Contentサムネイル  APIダウンロード : url :{0} filename : {1}",data.content_thumbnail_url,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) => ExecuterApiTextureLoad(o,data.content_thumbnail_url
				,data.content_id,type,CompleteContentsCallback,CONTENT_THUMBNAIL_LOAD_ERROR_MESSAGE));
		}
		ImageResponseParam param = new ImageResponseParam();
        ob.Subscribe((result) =>
        {
            param.Complete = true;
            param.sprite = result.sprite;
            UnityEngine.Object.DestroyImmediate(result.texture2D);
			isComplete = true;
		});

        // Holds this coroutine until the inner load's OnNext has copied its result.
        yield return new WaitWhile(() => !isComplete);

        observer.OnNext(param);
        observer.OnCompleted();
    }

    /// <summary>
    /// Same lookup order as the content loader, but with no callback. The texture is passed on to
    /// the caller instead of being destroyed, so the caller becomes responsible for it.
    /// </summary>
    public IEnumerator LoadScenarioThumbnailAsync(IObserver<ImageResponseParam> observer, ScenarioData data)
    {
        LocalFilePaths paths = new LocalFilePaths();
		bool isComplete = false;

        string filename = PathUtility.GetImageFileName(data.scenario_thumbnail_url);
		ScenarioImageLoader.LoadSpriteType type = ScenarioImageLoader.LoadSpriteType.Scenario;
        
		IObservable<ImageResponseParam> ob = null;


		if(System.IO.File.Exists(paths.TemporaryCachePath + filename))
		{
			m_ImageLogger.AppenFormat("シナリオサムネイル TemporaryCatchPathローカルダウンロード : {0}{1}",paths.TemporaryCachePath,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) =>  ExecuterLocalTextureLoad(o,filename,paths.TemporaryCacheWWWPath,data.scenario_id,type,null,SCENARIO_THUMBNAIL_LOAD_ERROR_MESSAGE));
		}
		else if (System.IO.File.Exists(paths.DataPath + filename))
		{
			m_ImageLogger.AppenFormat("シナリオサムネイル DataPathローカルダウンロード : {0}{1}",paths.DataPath,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) => ExecuterLocalTextureLoad(o,filename,paths.DataWWWPath,data.scenario_id,type,null,SCENARIO_THUMBNAIL_LOAD_ERROR_MESSAGE));
		}
		else
		{
			bool FirstnetworkIsNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;
			//ファーストネット状況が通信外の時、コンテンツ404が返ってきていて空になる
			//そのままだと白シナリオになるため、処理をスキップさせる。
			if(FirstnetworkIsNotReachable)
			{
				observer.OnNext(new ImageResponseParam() { Complete = true});
				observer.OnCompleted();
				yield break;
			}

			m_ImageLogger.AppenFormat("シナリオサムネイル  APIダウンロード : url :{0} filename : {1}",data.scenario_thumbnail_url,filename);
			ob = Observable.FromCoroutine<ImageResponseParam>((o) => ExecuterApiTextureLoad(o,data.scenario_thumbnail_url
				,data.scenario_id,type,null,SCENARIO_THUMBNAIL_LOAD_ERROR_MESSAGE));

		}

		ImageResponseParam param = new ImageResponseParam();
		ob.Subscribe((result) =>
		{
			param.Complete = true;
			param.sprite = result.sprite;
			param.texture2D = result.texture2D;
			isComplete = true;
		});

        yield return new WaitWhile(() => !isComplete);

        observer.OnNext(param);
        observer.OnCompleted();
    }


    /// <summary>
    /// Loads serial strips one item at a time, waiting for each before starting the next. Items
    /// with an empty serial URL are skipped. The first missing file met while the network is
    /// unreachable ends the whole method with true and skips the remaining items.
    /// </summary>
    public IEnumerator LoadSerialThumbnailAsync(IObserver<bool> observer, ScenarioData data)
    {
        LocalFilePaths paths = new LocalFilePaths();
		IDisposable observable = MenuContext.Instance.GetMenuController.coroutineDisposable;
		for (int i = 0; i < data.itemList.Count; i++)
		{
			bool isComplete = false;
			ContentsData contents = data.itemList[i];
			string uuid = contents.content_id;
			string thumbnailurl = contents.content_serial_thumbnail_url;
			if(string.IsNullOrEmpty(contents.content_serial_thumbnail_url))
			{
				continue;
			}

			string filename = PathUtility.GetImageFileName(contents.content_serial_thumbnail_url);
			ScenarioImageLoader.LoadSpriteType type = ScenarioImageLoader.LoadSpriteType.Serial;

			bool FirstnetworkIsNotReachable = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;

            IObservable<bool> ob = null;
			if(System.IO.File.Exists(paths.TemporaryCachePath + filename))
			{
				m_ImageLogger.AppenFormat("シリアルサムネイル TemporaryCatchローカルダウンロード : {0}{1}",paths.TemporaryCachePath,filename);
				// Records are keyed by data.scenario_id, not the item's id, so with several items
				// each load replaces the same m_SerialSprites entry.
				ob = Observable.FromCoroutine<bool>((o) =>  ExecuterLocalTextureLoad(o,filename,paths.TemporaryCacheWWWPath,data.scenario_id,type,null,SERIAL_THUMBNAIL_LOAD_ERROR_MESSAGE));
			}
			else if (System.IO.File.Exists(paths.DataPath + filename))
			{
				m_ImageLogger.AppenFormat("シリアルサムネイル DataPathローカルダウンロード : {0}{1}",paths.DataPath,filename);
				ob = Observable.FromCoroutine<bool>((o) => ExecuterLocalTextureLoad(o,filename,paths.DataWWWPath,data.scenario_id,type,null,SERIAL_THUMBNAIL_LOAD_ERROR_MESSAGE));
			}
			else
			{
                //ファーストネット状況が通信外の時、コンテンツ404が返ってきていて空になる
                //そのままだと白シナリオになるため、処理をスキップさせる。
                if (FirstnetworkIsNotReachable)
                {
                    observer.OnNext(true);
                    observer.OnCompleted();
                    yield break;
                }

				m_ImageLogger.AppenFormat("シリアルサムネイル APIダウンロード : url {0}{1}",thumbnailurl,filename);
				ob = Observable.FromCoroutine<bool>((o) => ExecuterApiTextureLoad(o,thumbnailurl
					,data.scenario_id,type,null,SERIAL_THUMBNAIL_LOAD_ERROR_MESSAGE));

			}

			ob.Subscribe((b)=>{
				isComplete = true;  //コルーチンわざわざ作って、完了判定して回収しないと、プログレスがバギが発生したため、この方法を取っています
				});

			yield return new WaitWhile(() => !isComplete);
		}
        observer.OnNext(true);
		observer.OnCompleted();
    }


	/// <summary>
	/// Routes a finished load to the matching record; Scenario has its own empty case, and Texture
	/// has no case, so neither records anything.
	/// </summary>
	private void SetImageInfo(string filename,string uuid,string wwwPath,ScenarioImageLoader.LoadSpriteType type)
	{
		switch(type)
		{
		case ScenarioImageLoader.LoadSpriteType.Contents:
			SetContentImageInfo(filename,uuid,wwwPath);
			break;
		case ScenarioImageLoader.LoadSpriteType.Scenario:
			break;
		case ScenarioImageLoader.LoadSpriteType.Serial:
			SetSerialImageInfo(filename,uuid,wwwPath);
			break;
		}
	}

	private void CompleteContentsCallback(Texture2D texture,string filename)
	{
	}


	#region Serial

	/// <summary>
	/// Snapshot of one API executer call, kept so that Retry can repeat it.
	/// </summary>
	class LoadImageAPIParameter
	{
		public string imageUrl;
		public string uuid;
		public ScenarioImageLoader.LoadSpriteType type;
        public Action<Texture2D,string> CompleteCallback ;
        public string errorLog;
	}

	/// <summary>
	/// Inserts or replaces by id, so the latest load for an id wins.
	/// </summary>
	private void SetSerialImageInfo(string textureFileName,string _uuid,string _wwwPath)
	{
		TextureInfo info = new TextureInfo(){TextureName = textureFileName,uuid = _uuid,WWWPath = _wwwPath};

		if(m_SerialSprites.ContainsKey(_uuid))
		{
			m_SerialSprites[_uuid] = info;
		}
		else
		{
			m_SerialSprites.Add(_uuid,info);
		}
	}

	/// <summary>
	/// Enough to find a loaded image again on disk: its file name, owning id and www path.
	/// </summary>
	public class TextureInfo
	{
		public string	TextureName;
		public string	uuid;
		public string	WWWPath;
	}
	#endregion


	#region Contents
	/// <summary>
	/// Appends one record per successful content load.
	/// </summary>
	private void SetContentImageInfo(string textureFileName,string _uuid,string _wwwPath)
	{
		TextureInfo info = new TextureInfo(){TextureName = textureFileName,uuid = _uuid,WWWPath = _wwwPath};
		if(!m_ContentInfos.Contains(info))
		{
			m_ContentInfos.Add(info);
		}
	}
	#endregion

	#region カテゴリーアイコン
	/// <summary>
	/// Copies the sprite of the CategoryButton under "CategoryManager" whose categoryId matches the
	/// scenario's, and sets the renderer to white. With no match, or a null or empty category list,
	/// the renderer is left as it was. A null item ends the coroutine at once.
	/// </summary>
	public IEnumerator LoadCategoryImage(Transform item, ScenarioData scenario)
	{
		if(item == null)
		{
			yield break;
		}
		MenuObject menuobj = item.GetComponent<MenuObject> ();
		var renderer = menuobj.CategoryThumbnail;

		var categorys = MainPlayer.Instance.CategoryList;
		if(categorys != null && categorys.Count > 0)
		{
			Transform categoryTransform = null;
			CategoryButton categoryButton = null;
			// Every child of CategoryManager is read with GetComponent<CategoryButton>, and the
			// loop stops at the first matching id.
			foreach(Transform t in GameObject.Find("CategoryManager").transform)
			{
				if(t.GetComponent<CategoryButton>().categoryId == scenario.category_id)
				{
					categoryButton = t.GetComponent<CategoryButton>();
					categoryTransform = t;
					break;
				}
			}

			if(categoryTransform != null)
			{
				renderer.sprite = categoryButton.GetThumbnail.sprite;
				renderer.color = Color.white;
			}
		}
		yield return null;


	}

	#endregion

	/// <summary>
	/// Loads a file from the temporary cache, else the data path. If neither has the file, the WWW
	/// is built from an empty path. A failed texture is only logged and still emitted with Complete
	/// set to true.
	/// </summary>
	public IEnumerator LoadTexture(IObserver<ImageResponseParam> observer,string filename)
	{
		LocalFilePaths paths = new LocalFilePaths();
		string wwwpath = string.Empty;
		if(System.IO.File.Exists(paths.TemporaryCachePath + filename))
		{
			wwwpath = paths.TemporaryCacheWWWPath+filename;
		}
		else if (System.IO.File.Exists(paths.DataPath + filename))
		{
			wwwpath = paths.DataWWWPath+filename;
		}

		WWW www = new WWW(wwwpath);

		while(!www.isDone)
		{
		yield return null;
		}

		if(www.texture.isBogus())
		{
			Debug.LogError("テクスチャのダウンロードにしっぱいしました");
		}
		observer.OnNext(new ImageResponseParam(){ Complete = true , texture2D = www.texture});
		observer.OnCompleted();
	}

	/// <summary>
	/// Result passed through the observers; Complete means the load finished, not that a texture or
	/// sprite is present.
	/// </summary>
	public class ImageResponseParam
	{
		public Texture2D texture2D; 
		public Sprite sprite;
		public bool Complete;
	}

}
