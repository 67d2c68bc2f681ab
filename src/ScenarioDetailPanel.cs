/*
 * Shows the scenario detail panel for one scenario. ShowPanel picks the visible buttons from the
 * download state and delivery mode, turns off the surrounding menu input, and may dim the view.
 * EndShowCallback then loads the thumbnails through coroutines. The canvas for the current lens
 * mode stays disabled until SetThumbnail or the cross-fade callback enables it. m_State flags
 * record whether the panel is shown and whether a thumbnail cross-fade is running. HiddenPanel or
 * RemoveScenarioDetailPanel destroy the GameObject, and OnDestroy then re-enables menu handlers,
 * fires the close callbacks once and destroys the textures the panel created.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using VELDAZA.Dialog;

/// <summary>
/// シナリオ詳細Panelの表示制御を行うクラス.
/// </summary>
public class ScenarioDetailPanel : MonoBehaviour
{
	// シナリオ詳細Panelの表示前のトランジション種別
	public enum Transition
	{
		/// <summary>
		/// With None, ShowPanel calls EndShowCallback itself, so thumbnail loading starts at once.
		/// </summary>
		None,
		/// <summary>
		/// With Dim, ShowPanel fades FadeSphere from clear to 80% opaque black over half a second
		/// and hands EndShowCallback to the fader.
		/// </summary>
		Dim,
	}

	/// <summary>
	/// 現在の状態.
	/// </summary>
	[Flags]
	public enum StateFlags
	{
		/// <summary>
		/// Set by CrossFade and cleared by HiddenPanel.
		/// </summary>
		ThumbnailAnimation	= (1 << 0),
		/// <summary>
		/// Set in ShowPanel; HiddenPanel acts only while this is set, so a second call does
		/// nothing.
		/// </summary>
		ShowPanel			= (1 << 1),
		FadeOut				= (1 << 2),
	}

	// シナリオ詳細Panelの表示前のトランジション種別
	public Transition TransitionType;

	public Canvas DetailCanvas;			// キャンバスコンポーネント
	public Canvas DetailTwoCanvas;		// キャンバスコンポーネント

	// Text
	[SerializeField]
	private Image			Thumbnail;
	[SerializeField]
	private Image			Thumbnail2;
	[SerializeField]
	private Text			Title;					// シナリオタイトル
	[SerializeField]
	private Text			Scenario_Duration;		// 再生時間
	[SerializeField]
	private GameObject[]	ButtonGOs;				// ボタン群

	private ImageAnimator	m_Animator;

	[SerializeField]
	private RectTransform	ButtonParent;
	[SerializeField]
	private Text			DownloadSizeText;		// シナリオファイルのサイズを表示するテキスト

	/// <summary>
	/// ShowPanel adds to this with +=, so callbacks from repeated calls accumulate; OnDestroy
	/// invokes all of them once and then clears the event.
	/// </summary>
	private event Action	CloseCallback;
	/// <summary>
	/// Readable copy of the menu texture made by SetThumbnail when no sprite is given; OnDestroy
	/// destroys it.
	/// </summary>
	private Texture2D		m_cacheTexture;

	/// <summary>
	/// Bit set of StateFlags, reset to zero in Awake; each Is* property tests one bit.
	/// </summary>
	public StateFlags		m_State;

	private ScenarioData		m_ScenarioData;
	private ScenarioDetailInfo	m_DetailInfo;

	public	ScenarioDetailController	m_controller;
	public FadeMaterials				FadeSphere;

	/// <summary>
	/// Textures loaded for the thumbnails; the panel owns them and OnDestroy destroys each one. A
	/// new list is made on every ShowPanel call.
	/// </summary>
	private System.Collections.Generic.List<Texture2D> serialTextures;	// シナリオ画像展開に利用している中間テクスチャ群

	/**
	 * イニシャライズメソッド.
	 */
	public void Awake()
	{
		m_State = 0;

		var cavases = MenuContext.Instance.m_CanvasContenxt;
		this.DetailCanvas		= cavases.ScenarioDetailCanvas;
		this.DetailTwoCanvas	= cavases.ScenarioDetailTwoLensCanvas;

		this.FadeSphere = MenuContext.Instance.GetFadeSphere;
		// GameObject.Find only sees active objects, so this path must resolve to an active object
		// when Awake runs.
		m_controller = GameObject.Find("ScenarioDetailCanvas/DetailParent").GetComponent<ScenarioDetailController>();

		// Both canvases start hidden; one is enabled only once a thumbnail is ready.
		this.DetailCanvas.enabled		= false;
		this.DetailTwoCanvas.enabled	= false;
	}

	/// <summary>
	/// ボタンのセットアップ
	/// </summary>
	public void ButtonSetup()
	{
		// Rebuilt on each call; when two buttons share a Type, the later one in ButtonGOs replaces
		// the earlier in the dictionary, though both still get Prepare called.
		ButtonDictionary = new System.Collections.Generic.Dictionary<Constants.DetailButtonType, ScenarioDetailButton>();
		for( var i = 0; i < ButtonGOs.Length; i++ )
		{
			var button = ButtonGOs[i].GetComponent<ScenarioDetailButton>();
			this.SetButtonAction( button );

			if( !this.ButtonDictionary.ContainsKey( button.Type ) )
			{
				this.ButtonDictionary.Add( button.Type, button );
			}
			else
			{
				this.ButtonDictionary[ button.Type ] = button;
			}
		}
	}

	/// <summary>
	/// シナリオ詳細ダイヤログのボタンの状態
	/// </summary>
	/// <returns></returns>
	public bool IsButtonALLTapRelease()
	{
		// Maps each button to its actor and returns true only when none reports IsButtonClick; an
		// empty dictionary gives true. ButtonSetup must run first, because it creates the
		// dictionary.
		var dictonaryValues = new System.Collections.Generic.List<ScenarioDetailButton>( this.ButtonDictionary.Values );
		return dictonaryValues.Select( s => s.m_actor ).All( item => item.IsButtonClick == false );
	}

	/// <summary>
	/// ボタンタップ時のアクションをセッティング.
	/// </summary>
	/// <param name="button">Button.</param>
	private void SetButtonAction(ScenarioDetailButton button)
	{
		// Binds HiddenPanel as the close action, along with the current scenario data and menu
		// object; m_ScenarioData and m_DetailInfo must be set before this runs, which ShowPanel
		// does.
		button.Prepare(
			HiddenPanel,
			this.m_ScenarioData,
			this.m_DetailInfo.MenuObjectGO,
			this
		);
	}

	#region 表示関連
	/// <summary>
	/// 各ボタンの表示を切り替え.
	/// </summary>
	/// <param name="scenarioDownload"></param>
	/// <param name="delivery"></param>
	private void ShowButton( bool scenarioDownload, Constants.ScenarioDelivery delivery )
    {
		// ButtonGOs is indexed by position, so it needs at least four entries in inspector order;
		// button 0 follows the download state, and streaming then hides it again.
		this.ButtonGOs[ 0 ].SetActive( scenarioDownload );
		var firstNetworkNotReachable = JSONManager.Instance.FirstnetworkIsNotReachable;

		if( delivery == Constants.ScenarioDelivery.DownloadAndStreaming )
		{
			var bFileTransfer = JSONManager.Instance.m_JsonDecoder.IsTransferFile;
			// Button 1 is hidden when a sync channel is stored in PlayerPrefs, the first network
			// check failed or a file transfer is flagged, and the button row narrows to width 10.
			if( !string.IsNullOrEmpty( PlayerPrefs.GetString( "Select_Sync_Channel", string.Empty ) ) ||
				firstNetworkNotReachable || bFileTransfer )
			{
				this.ButtonParent.sizeDelta = new Vector2( 10f, 300f );
				this.ButtonGOs[ 1 ].SetActive( false );
			}
			else
			{
				this.ButtonGOs[ 1 ].SetActive( scenarioDownload );
			}

			// Example: a scenario that is not downloaded shows buttons 2 and 3 and widens the row
			// to 144, overriding the width set above; a downloaded one hides both.
			var notDownloaded = !scenarioDownload;
			if( notDownloaded )
			{
				this.ButtonParent.sizeDelta = new Vector2( 144f, 300f );
				this.ButtonGOs[ 2 ].SetActive( notDownloaded );
				this.ButtonGOs[ 3 ].SetActive( notDownloaded );
			}
			else
			{
				this.ButtonGOs[ 2 ].SetActive( false );
				this.ButtonGOs[ 3 ].SetActive( false );
			}
		}
		else if( delivery == Constants.ScenarioDelivery.Download )
		{
			// Download-only mode turns button 1 on only when the scenario is downloaded and the
			// network was reachable, with a row 144 wide; otherwise the row is 10 wide. Button 3
			// is hidden, and button 2 shows only before download.
			if( !scenarioDownload )
			{
				this.ButtonParent.sizeDelta = new Vector2( 10f, 300f );
			}
			else
			{
				if( firstNetworkNotReachable )
				{
					this.ButtonParent.sizeDelta = new Vector2( 10f, 300f );
				}
				else
				{
					this.ButtonGOs[1].SetActive(scenarioDownload);
					this.ButtonParent.sizeDelta = new Vector2(144f, 300f);
				}
			}

			this.ButtonGOs[2].SetActive(!scenarioDownload);
			this.ButtonGOs[3].SetActive(false);
		}
		else if( delivery == Constants.ScenarioDelivery.Streaming )
		{
			// Streaming-only mode shows just button 3 in a narrow row; button 1 is left as it was.
			this.ButtonParent.sizeDelta = new Vector2(10f, 300f);
			this.ButtonGOs[0].SetActive(false);
			this.ButtonGOs[2].SetActive(false);
			this.ButtonGOs[3].SetActive(true);
		}
	}

	/// <summary>
	/// シナリオ詳細表示
	/// </summary>
	/// <param name="sender">呼んだオブジェクト</param>
	/// <param name="data">シナリオデータ情報</param>
	/// <param name="info">シナリオTextureデータ</param>
	public void ShowPanel( GameObject sender, ScenarioData data, ScenarioDetailInfo info, Action callback )
	{
		var bScenarioDownload = JSONManager.Instance.IsScenarioDownloaded(data);
		this.CloseCallback += callback;

		this.ShowButton(bScenarioDownload, data.scenarioDelivery);
		serialTextures = new System.Collections.Generic.List<Texture2D>();

		var lensType = MenuContext.Instance.GetLensType;
		// Menu, category and collision input is turned off while the panel is up;
		// HidePanelEndCallback and OnDestroy turn the handlers back on.
		CategoryManager.Instance.DisabledHandlers();
		if( lensType == Constants.LensType.Single )
			MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().HideDot();
		else if( lensType == Constants.LensType.Two )
			MenuContext.Instance.SetStandaloneEnabled( false );
		MenuContext.Instance.GetMenuController.DisableHandleMenus();

		CollisionManager.Instance.MenuCollision.CancelAll();

		if( this.TransitionType == Transition.Dim )
		{
			VideoFader.Args			args	= new VideoFader.Args(EndShowCallback);
			VideoFader.ScreenFadeParameter	param	= new VideoFader.ScreenFadeParameter(
				0.5f, //Time,
				Color.clear, //StartColor,
				new Color(0f, 0f, 0f, 0.8f) //EndColor
			);

			// The fader receives EndShowCallback, so in this mode thumbnail loading starts from
			// the fader rather than from this method.
			VideoFader ScreenFader = new VideoFader(FadeSphere, param, args, this);
			StartCoroutine(ScreenFader.ExecFade());
		}

		// The flag and data are stored before ButtonSetup, which passes m_ScenarioData and
		// m_DetailInfo into each button.
		this.m_State	|= StateFlags.ShowPanel;
		this.m_ScenarioData	= data;
		this.m_DetailInfo	= info;

		this.ButtonSetup();
		this.Title.text = info.scenarioData.scenario_title;
		this.SetDurationText();

		if (lensType == Constants.LensType.Two)
		{
			var cameraYaw = MenuContext.Instance.MainCamera.gameObject.transform.eulerAngles.y;
			this.DetailTwoCanvas.transform.eulerAngles = new Vector3(0, cameraYaw, 0);

			// Places the canvas on a unit circle around the origin in the camera's yaw direction,
			// then pushes it 0.5 further along its own forward.
			// At yaw 90 the point is (1, 0, 0) plus 0.5 forward, so x is 1.5. Height is forced to
			// 0.
			var tempPos = new Vector3(Mathf.Sin(cameraYaw * Mathf.Deg2Rad), 0,
									  Mathf.Cos(cameraYaw * Mathf.Deg2Rad));
			tempPos += this.DetailTwoCanvas.transform.forward * 0.5f;
			this.DetailTwoCanvas.transform.position = new Vector3(tempPos.x, 0, tempPos.z);
		}

		// SETTIMG時は、トランジション無しなのでコールバック呼び出し
		if( this.TransitionType == Transition.None )
		{
			EndShowCallback();
		}
	}

	/// <summary>
	/// Puts the two-lens canvas back at its parent's origin, tilted 45 degrees about x; ShowPanel
	/// and ToggleLens set its world position and yaw again later.
	/// </summary>
	public void ResetTwoCanvas()
	{
		this.DetailTwoCanvas.transform.localRotation	= Quaternion.Euler( 45f, 0f, 0f );
		this.DetailTwoCanvas.transform.localPosition	= Vector3.zero;
	}

	/// <summary>
	/// 視点切り替え時処理
	/// </summary>
	public void ToggleLens()
	{
		var menuContext			= MenuContext.Instance;
		var lensType			= menuContext.GetLensType;

		menuContext.ToggleProgressCircleDot();

		// Same placement as in ShowPanel, so the canvas faces the camera's current yaw after the
		// switch.
		if( lensType == Constants.LensType.Two )
		{
			var cameraYaw = MenuContext.Instance.MainCamera.gameObject.transform.eulerAngles.y;
			this.DetailTwoCanvas.transform.eulerAngles = new Vector3(0, cameraYaw, 0);

			var tempPos = new Vector3(Mathf.Sin(cameraYaw * Mathf.Deg2Rad), 0,
									  Mathf.Cos(cameraYaw * Mathf.Deg2Rad));
			tempPos += this.DetailTwoCanvas.transform.forward * 0.5f;
			this.DetailTwoCanvas.transform.position = new Vector3(tempPos.x, 0, tempPos.z);
		}

		if( lensType == Constants.LensType.Two )
		{
			MenuContext.Instance.ValidCameraCollision( false );
			MenuContext.Instance.SetStandaloneEnabled( false );
		}
		else
		{
			MenuContext.Instance.SetStandaloneEnabled( true );
		}

		// Each button registers its input handler again after the lens switch.
		foreach( var key in this.ButtonDictionary.Keys )
		{
			var button = this.ButtonDictionary[ key ];
			button.SetButtonHandler();
		}
	}

	/// <summary>
	/// シナリオ詳細表示終了
	/// </summary>
	private void EndShowCallback()
	{
		var lensType = MenuContext.Instance.GetLensType;

		// In two-lens mode camera collision stays off while the panel is open.
		if( lensType == Constants.LensType.Two )
			MenuContext.Instance.ValidCameraCollision( false );

		this.PrepareThumbnail();
	}

	/// <summary>
	/// サムネイル用意
	/// </summary>
	private void PrepareThumbnail()
	{
		System.Collections.Generic.List<ContentsData> contentsData	= m_ScenarioData.itemList;
		// Exactly one content item uses the serial thumbnail path; zero or several items use the
		// per-content path.
		if( contentsData.Count == 1 )
		{
			StartCoroutine( this.PrepareSingleThumbnail() );
		}
		//複数の時
		else
		{
			StartCoroutine( this.PrepareMultipleThumbnail() );
		}
	}

	/// <summary>
	/// シナリオサムネイルが単一の場合の画像ロード処理
	/// </summary>
	/// <returns>The single thumbnail.</returns>
	private System.Collections.IEnumerator PrepareSingleThumbnail()
	{
		this.SetDownloadSizeText( this.m_ScenarioData.scenario_file_size );
		
		// With no serial entry for this scenario id, SetThumbnail(null) falls back to a copy of
		// the menu's texture.
		if( !this.m_DetailInfo.SerialThumbnails.ContainsKey( this.m_ScenarioData.scenario_id ) )
		{
			this.SetThumbnail(null);
			yield break;
		}

		var info   = this.m_DetailInfo.SerialThumbnails[ this.m_ScenarioData.scenario_id ];
		var Loader = MenuContext.Instance.GetMenuController.GetScenarioLoader;
		// Wraps the loader coroutine in an observable and waits for it; the lambda receives the
		// load result.
		yield return Observable.FromCoroutine<ScenarioImageLoader.ImageResponseParam>(
			ob => Loader.ExecuterLocalTextureLoad(
				ob,
				info.TextureName,
				info.WWWPath,
				info.uuid,
				ScenarioImageLoader.LoadSpriteType.Texture, null, null
			)
		)
		.StartAsCoroutine(
			result =>
			{
				if( result != null )
				{
					// The loaded texture is split into sprites and added to serialTextures so
					// OnDestroy frees it. One sprite is shown as is; two or more start the
					// cross-fade, whose callback shows the canvas.
					var sprites = Loader.GetSerialSprites( result.texture2D );
					result.texture2D.name = "SingleThumbnail :" + info.TextureName;
					serialTextures.Add( result.texture2D );

					if( sprites != null && sprites.Count <= 0 )
					{
						this.SetThumbnail(null);
					}
					else if( sprites.Count == 1 )
					{
						this.SetThumbnail( sprites[ 0 ] );
					}
					else
					{
						this.CrossFade(sprites, () =>
						{
							this.DetailCanvasEnabled(true);
						});
					}
				}
				else
				{
					// On this path the canvas is not enabled, so the panel stays hidden.
					Debug.LogError("Serial用テクスチャの生成に失敗しました");
				}
			}
		);
	}

	/// <summary>
	/// シナリオサムネイルが複数の場合の画像ロード処理
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PrepareMultipleThumbnail()
	{
		this.SetDownloadSizeText( this.m_ScenarioData.scenario_file_size );

		var contentsThumbnails = new System.Collections.Generic.List<Sprite>();
		var Loader = MenuContext.Instance.GetMenuController.GetScenarioLoader;
		foreach( var info in this.m_DetailInfo.ContentThumbnails )
		{
			// When exactly one thumbnail has loaded, it is shown while the next one loads, so the
			// canvas appears before the loop ends.
			if( contentsThumbnails.Count == 1 )
			{
				this.SetThumbnail( contentsThumbnails[ 0 ] );
			}
			// Loads run in sequence: each yield waits for one texture before the next request
			// starts.
			yield return Observable.FromCoroutine<ScenarioImageLoader.ImageResponseParam>(
				ob => Loader.LoadTexture(ob, info.TextureName)
			)
			.StartAsCoroutine(
				result =>
				{
					if( result != null )
					{
						contentsThumbnails.Add( Loader.SpriteCreate( result.texture2D, info.TextureName ) );
						result.texture2D.name = "scenarioDetail" + info.TextureName;
						serialTextures.Add( result.texture2D );
					}
					else
					{
						Debug.LogError("Content用テクスチャの生成に失敗しました");
					}
				}
			);
		}

		// Example: three successful loads cross-fade all three; one success sets that sprite as a
		// still image; none falls back to the menu texture copy.
		if( contentsThumbnails == null || contentsThumbnails.Count <= 0 )
		{
			this.SetThumbnail(null);
		}
		else if( contentsThumbnails.Count == 1 )
		{
			this.SetThumbnail( contentsThumbnails[ 0 ] );
		}
		else
		{
			CrossFade(contentsThumbnails, () =>
			{
				this.DetailCanvasEnabled(true);
			});
		}
	}

	/// <summary>
	/// シナリオファイルサイズ設定.
	/// </summary>
	public void SetDownloadSizeText(long size)
	{
		// A size of 0 shows nothing; any other size is formatted by the helper and wrapped in
		// full-width parentheses.
		if( size == 0 )
		{
			this.DownloadSizeText.text = string.Empty;
		}
		else
		{
			var sizeText = ContentSizeHelper.GetFormatSizeString(size);
			this.DownloadSizeText.text = string.Format("（{0}）", sizeText);
		}
	}

	/// <summary>
	/// 詳細画面の表示.
	/// </summary>
	/// <param name="enabled">true:表示, false:非表示</param>
	public void DetailCanvasEnabled(bool enabled)
	{
		// Single-lens mode uses DetailCanvas; every other lens type uses DetailTwoCanvas.
		if( MenuContext.Instance.GetLensType == Constants.LensType.Single )
			this.DetailCanvas.enabled		= enabled;
		else
			this.DetailTwoCanvas.enabled	= enabled;
	}

	private void SetThumbnail(Sprite sprite)
	{
		// Resets the tint, which the black fallback below changes, and hides the second image that
		// only cross-fades use.
		Thumbnail.material.color = Color.white;
		Thumbnail2.enabled = false;

		if( sprite == null )
		{
			// Copies the menu's scenario texture through a temporary render texture and reads it
			// back into a new readable Texture2D; the previous active render target is restored
			// before the temporary one is destroyed.
			var scenario = MenuContext.Instance.GetMenuController.GetScenarioTexture(this.m_ScenarioData.scenario_title);
			var tempTexture = scenario.material.mainTexture;

			var cacheTexture   = new Texture2D(tempTexture.width, tempTexture.height, TextureFormat.ARGB32, false);
			var oldActiveTexture = RenderTexture.active;
			RenderTexture tempRenderTexture = new RenderTexture(tempTexture.width, tempTexture.height, 32, RenderTextureFormat.ARGB32);
			Graphics.Blit(tempTexture, tempRenderTexture);

			RenderTexture.active = tempRenderTexture;
			cacheTexture.ReadPixels(new Rect(0, 0, tempRenderTexture.width, tempRenderTexture.height), 0, 0);
			cacheTexture.Apply();
			cacheTexture.name = "scenariodetail " + m_ScenarioData.scenario_title;

			RenderTexture.active = oldActiveTexture;
			GameObject.Destroy(tempRenderTexture);
			if( cacheTexture != null )
			{
				// The pivot is bottom-left; the copy is kept in m_cacheTexture so OnDestroy frees
				// it.
				sprite    = Sprite.Create(cacheTexture, new Rect(0, 0, cacheTexture.width, cacheTexture.height), Vector2.zero);
				Thumbnail.sprite    = sprite;
				m_cacheTexture = cacheTexture;
			}
			else
			{
				Thumbnail.material.color = Color.black;
			}
		}
		else
		{
			Thumbnail.sprite = sprite;
		}

		// Each path ends by showing the canvas for the current lens.
		DetailCanvasEnabled(true);
	}

	private void SetDurationText()
	{
		// Splits the duration into minutes and seconds: 125 gives 02:05, and minutes have no cap,
		// so 3725 gives 62:05.
		var minutes = this.m_ScenarioData.scenario_duration / 60;
		var seconds = this.m_ScenarioData.scenario_duration % 60;

		this.Scenario_Duration.text = string.Format("{0:D2}:{1:D2}", minutes, seconds);
	}
    #endregion

	#region 非表示関連
	/// <summary>
	/// シナリオ詳細非表示処理.
	/// </summary>
	private void HidePanelEndCallback()
	{
		var menuContext = MenuContext.Instance;

		menuContext.GetMenuController.EnabledHandlerMenus();
		CategoryManager.Instance.EnalbedHandlers();

		DetailCanvasEnabled(false);
		// While a dialog is open, camera collision and the progress dot stay off so the dialog
		// keeps input. The dot comes back in both lens modes (ShowPanel hid it in single-lens mode).
		if( DialogManager.Instance.IsShow == false )
		{
			menuContext.ValidCameraCollision( true );

			menuContext.GetProgressCircle<ProgressCircleforMenu>().ShowDot();
		}

		// Clears the fade-out flag and stops any running cross-fade tween before the object is
		// destroyed.
		this.m_State &= ~StateFlags.FadeOut;
		if( this.m_Animator != null )
		{
			this.m_Animator.m_sequence.Kill();
		}

		// Unity destroys the object at the end of the frame; OnDestroy then runs the close
		// callbacks and frees the textures.
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// シナリオ詳細ダイアログの削除.
	/// </summary>
	public void HiddenPanel()
	{
		// Runs only while ShowPanel is set; the flags are cleared after the callback, which works
		// because Destroy does not remove the object at once.
		if( ( this.m_State & StateFlags.ShowPanel ) != 0 )
		{
			HidePanelEndCallback();
			this.m_State &= ~( StateFlags.ThumbnailAnimation | StateFlags.ShowPanel );
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void RemoveScenarioDetailPanel()
	{
		// Hides and destroys the panel without turning camera collision or the progress dot back
		// on, unlike HiddenPanel; OnDestroy still restores the menu handlers.
		DetailCanvasEnabled(false);
		GameObject.Destroy(this.gameObject);
	}
	#endregion

	/// <summary>
	/// クロスフェードアニメーション処理.
	/// </summary>
	/// <param name="sprites"></param>
	/// <param name="ShowPanelCallback"></param>
	public void CrossFade(System.Collections.Generic.List<Sprite> sprites, Action ShowPanelCallback)
	{
		// Needs at least two sprites, because the first two are assigned directly; both callers
		// reach this only with two or more. The second image starts as fully transparent white
		// over the first.
		Thumbnail2.enabled = true;

		Thumbnail.GetComponent<Image>().material.color = Color.white;
		Thumbnail2.GetComponent<Image>().material.color = new Color(1f, 1f, 1f, 0f);
		Thumbnail.sprite = sprites[ 0 ];
		Thumbnail2.sprite = sprites[ 1 ];

		var sprtieArray = sprites.ToArray();
		this.m_State |= StateFlags.ThumbnailAnimation;
		// The animator gets both images, every sprite and ShowPanelCallback; HidePanelEndCallback
		// kills its sequence and OnDestroy disposes it.
		this.m_Animator = new ImageAnimator(this.Thumbnail.gameObject, this.Thumbnail2.gameObject, 2f, sprtieArray, ShowPanelCallback, 3f);
		this.m_Animator.DoCrossFadeAnimation();
	}

	/// <summary>
	/// フラグ取得.
	/// </summary>
	/// <returns></returns>
	public bool IsFadeOut
	{
		get { return ( this.m_State & StateFlags.FadeOut ) != 0; }
	}

	/// <summary>
	/// フラグ取得.
	/// </summary>
	/// <returns></returns>
	public bool IsThumbnailAnimation
	{
		get { return ( this.m_State & StateFlags.ThumbnailAnimation ) != 0; }
	}

	/// <summary>
	/// フラグ取得.
	/// </summary>
	/// <returns></returns>
	public bool IsShowPanel
	{
		get { return ( this.m_State & StateFlags.ShowPanel ) != 0; }
	}

	/// <summary>
	/// Filled by ButtonSetup and read by IsButtonALLTapRelease and ToggleLens; it is null until
	/// ButtonSetup runs.
	/// </summary>
	public System.Collections.Generic.Dictionary<Constants.DetailButtonType, ScenarioDetailButton> ButtonDictionary;

	/// <summary>
	/// オブジェクト破棄処理.
	/// </summary>
	public void  OnDestroy()
	{
		MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
		CategoryManager.Instance.EnalbedHandlers();

		// Invoked once and then cleared, so the close callbacks cannot fire a second time.
		if (this.CloseCallback != null)
		{
			this.CloseCallback();
			this.CloseCallback = null;
		}

		if( this.m_Animator != null )
		{
			this.m_Animator.Dispose();

			// appearSprites破棄処理(画像ファイル再利用のため)
			if(this.m_Animator.Sprites != null)
			{
				// Destroys the animator's sprites, then sets the list to null so they are not
				// destroyed twice.
				foreach( var sprite in this.m_Animator.Sprites )
				{
					GameObject.Destroy(sprite);
				}
				this.m_Animator.Sprites = null;
			}
		}

		if( this.serialTextures != null )
		{
			// Frees each texture loaded for the thumbnails of this panel.
			foreach( var tex2d in this.serialTextures )
			{
				GameObject.Destroy( tex2d );
			}
		}

		if (this.m_cacheTexture != null)
		{
			GameObject.Destroy(this.m_cacheTexture);
			this.m_cacheTexture = null;
		}

		// Restores the material colours CrossFade starts from: the first image opaque white, the
		// second transparent.
		if (this.Thumbnail.GetComponent<Image>() != null)
		{
			this.Thumbnail.GetComponent<Image>().material.color = Color.white;
		}

		if (this.Thumbnail2.GetComponent<Image>() != null)
		{
			this.Thumbnail2.GetComponent<Image>().material.color = new Color(1f, 1f, 1f, 0f);
		}
	}
}
