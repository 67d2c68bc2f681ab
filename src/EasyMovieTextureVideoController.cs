/*
 * Drives video playback through a MediaPlayerCtrl component taken from the scene's sphere, and
 * maps menu commands, sync-server roles and per-frame state onto the player and the lower UI.
 * SetContentType must run after CreateSphere, because it fetches the player from Sphere.
 * StartPlayer then serves two calls: first, while the player still holds Blank.mp4, it picks a
 * cached, bundled or streamed source; on a later call it starts playback. OnUpdate reads the
 * player state every frame to keep m_SeekInfo, the play timer, tracking, the loading indicator and
 * the button states in step. Rewind, fast-forward and play/pause share m_ClickReleaseCallback,
 * which is invoked once and then cleared.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// MovieTextureで動画を再生するコントローラクラス
/// </summary>
public class EasyMovieTextureVideoController : BaseVideoController
{
	/// <summary>
	/// Assigned only in SetContentType, from the sphere, so it is null before that call. Methods
	/// such as OnUpdate and GetSeekPosition guard against null, but the button handlers use it
	/// directly.
	/// </summary>
	private MediaPlayerCtrl m_MediaPlayerCtrl;
	public FadeMaterials m_FadeMaterials;

	public EasyMovieTextureVideoController(MonoBehaviour behavior) : base(behavior)
	{

    }
	
    /// <summary>
    /// Scene object name that CreateSphere looks up. StartPlayer also searches for "Sphere"
    /// literally when it sets the VR target.
    /// </summary>
    public override string SpherePath
    {
        get
        {
            return "Sphere";
        }
    }

    /// <summary>
    /// Added to the camera yaw in SetSphereRotation, so a camera yaw of 30 degrees gives a sphere
    /// yaw of 300.
    /// </summary>
    public override float BaseSphereAngleY
	{
        get
        {
			return 270f;
        }
    }

	public override float CorrectionHeight
    {
        get
        {
            return -0.08f;
        }
    }

	public override bool IsPaused
	{
		get
		{
            return false;
		}
	}

	public override bool IsPlaying
	{
		get
		{
			return false;		
		}
	}

    /// <summary>
    /// シーン内のSphereを取得する
    /// </summary>
    /// <param name="prefab">Sphereプレハブのゲームオブジェクト</param>
    public override void CreateSphere(GameObject prefab)
    {
        // The prefab argument is ignored, so the sphere must already exist in the scene under
        // SpherePath. Otherwise Sphere stays null and SetContentType would dereference null.
        Sphere = GameObject.Find(SpherePath);
    }
    
	public override void OnLoad(string strFileName)
    {
        m_MediaPlayerCtrl.Load(strFileName);
    }
 
	//球体の角度を調整する
	public override void SetSphereRotation()
	{
		// On a sync server the sphere is aligned to the camera and the angles are sent to clients
		// by RPC. On a sync client this method leaves the sphere untouched, and standalone play
		// only aligns it locally.
		float eulerAngleY = 0.0f;
		if (MenuContext.Instance.IsSyncServerValid)
		{
			// Having video 
			// Just play a video and send current parameters to a client.
			eulerAngleY = Camera.main.gameObject.transform.eulerAngles.y;
			Sphere.transform.eulerAngles = new Vector3(0f, eulerAngleY + BaseSphereAngleY, 0f);
			MenuContext.Instance.m_ObjectSync.CallRpcSetSphereAngle(eulerAngleY, BaseSphereAngleY);
		}
		else if(!MenuContext.Instance.IsSyncClientValid)
		{
			eulerAngleY = Camera.main.gameObject.transform.eulerAngles.y;
			Sphere.transform.eulerAngles = new Vector3(0f, eulerAngleY + BaseSphereAngleY, 0f);
		}
	}

    protected override void SetTrackingPosition()
    {
        Camera camera = MenuContext.Instance.MainCamera;
        // Expresses the camera yaw relative to the sphere, less 90 degrees, and keeps pitch and
        // roll. With camera yaw 30 and sphere yaw 300 the yaw is 30 - 300 - 90 = -360, which
        // eulerAngles reports as about 0.
        Quaternion rotation = Quaternion.Euler(camera.transform.eulerAngles.x, camera.transform.eulerAngles.y - this.Sphere.transform.eulerAngles.y - 90f, camera.transform.eulerAngles.z);
        float current = VideoManager.Instance.GetSeekPosition();
		MenuContext.Instance.trackingParam.SetPositions(rotation.eulerAngles, current);
    }

    public override void TVDisplayMeshEnabled(bool enabled)
    {
        // Does nothing when no TV display object is assigned.
        if (this.TVDisplayGO != null)
            this.TVDisplayGO.GetComponent<MeshRenderer>().enabled = enabled;
    }

    public override void OnPlay()
	{
		// トラッキング用
		m_MediaPlayerCtrl.Play();

		// A callback stays pending when rewind, fast-forward or play/pause stored it without
		// firing it. Playing fires it once and clears it, so it never runs twice.
		if (this.m_ClickReleaseCallback != null)
		{
			this.m_ClickReleaseCallback();
			this.m_ClickReleaseCallback = null;
		}

        lowerUI.TogglePlayPauseButton(true);
	}
        
    public override void OnPause()
	{
		// トラッキング用
		m_MediaPlayerCtrl.Pause();

        if (this.m_ClickReleaseCallback != null)
        {
            this.m_ClickReleaseCallback();
            this.m_ClickReleaseCallback = null;
        }
	}

	public override void OnRewind(Action callback = null)
	{
		// The callback is stored first, so when the player is not playing it stays pending for the
		// next OnPlay or OnPause.
		this.m_ClickReleaseCallback = callback;

		// 巻き戻しと早送りは再生中しか発動しないようにする
		if(m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
		{
			// 巻き戻し15秒
			if(m_MediaPlayerCtrl.GetSeekPosition() - 15000 > 0)
			{
				// Positions are in milliseconds. At 20000 this seeks to 5000; at 10000 the
				// difference -5000 is not positive, so the else branch seeks to 0.
				m_MediaPlayerCtrl.SeekTo(m_MediaPlayerCtrl.GetSeekPosition() - 15000);
			}
			else
			{
				m_MediaPlayerCtrl.SeekTo(0);
			}

			if (this.m_ClickReleaseCallback != null)
			{
				this.m_ClickReleaseCallback();
				this.m_ClickReleaseCallback = null;
			}
		}
	}

	public override void OnFastForward(Action callback = null)
	{
		this.m_ClickReleaseCallback = callback;

		// 巻き戻しと早送りは再生中しか発動しないようにする
		if(m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
		{
			// FastForward15秒
			if(m_MediaPlayerCtrl.GetDuration() > m_MediaPlayerCtrl.GetSeekPosition() + 15000)
			{
				// With duration 60000 and position 50000, the jump to 65000 would pass the end, so
				// the else branch seeks to 59800, 200 ms short of the end.
				m_MediaPlayerCtrl.SeekTo(m_MediaPlayerCtrl.GetSeekPosition() + 15000);
			}
			else
			{
				m_MediaPlayerCtrl.SeekTo(m_MediaPlayerCtrl.GetDuration()-200);
			}

			if (this.m_ClickReleaseCallback != null)
			{
				this.m_ClickReleaseCallback();
				this.m_ClickReleaseCallback = null;
			}
		}
	}

	public override void OnBack()
	{	
	}

	public override void OnHome()
	{
	}

	public override void OnStop()
	{
	}

	public override void SetMaterialColor(Color color)
	{
		// Colours the renderers that StartPlayer chose as player targets: the sphere for VR
		// content or the TV display for 2D content.
		foreach (GameObject target in m_MediaPlayerCtrl.m_TargetMaterial)
		{
			target.GetComponent<MeshRenderer>().material.color = color;
		}
	}

	public void AddOnReady(MediaPlayerCtrl.VideoReady callback)
	{
		this.m_MediaPlayerCtrl.OnReady += callback;
	}

	public void RemoveALLOnReady()
	{
		// Assigns null instead of unsubscribing, which drops every handler, including ones added
		// elsewhere.
		this.m_MediaPlayerCtrl.OnReady = null;
	}

	public void RemoveOnReady(MediaPlayerCtrl.VideoReady ready)
	{
		this.m_MediaPlayerCtrl.OnReady -= ready;
	}

	public void RemoveOnVideoFirstFrameReady()
	{
		this.m_MediaPlayerCtrl.OnVideoFirstFrameReady = null;
	}

	public void RemoveOnEnd(MediaPlayerCtrl.VideoEnd onEnd)
	{
		this.m_MediaPlayerCtrl.OnEnd -= onEnd;
	}

	public void AddOnEnd(MediaPlayerCtrl.VideoEnd callback)
	{
		this.m_MediaPlayerCtrl.OnEnd += callback;
	}

	public override void PauseAndPlay(Action callback = null)
	{
		// The toggle follows the player's own state. Any state other than PLAYING, including
		// READY, PAUSED or END, takes the play branch.
		this.m_ClickReleaseCallback = callback;

		// Pauseボタン
		if(m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
		{
			m_MediaPlayerCtrl.Pause();
			this.ExecuteClickReleaseCallback();

            lowerUI.TogglePlayPauseButton(true);
		}

		// Playボタン
		else
		{	
			// 番組時間を取得して残りが100未満なら先頭にSeekを設定
			int duration = this.m_PlayTimer.ContentsDurationTime;
			// Saves the current position as the resume point, so OnUpdate can fall back to it
			// while the player reports 0.
			m_SeekInfo.ResumeSeekPosition = m_MediaPlayerCtrl.GetSeekPosition();
			// Restarts from the beginning when the last known position is within 100 ms of the
			// timer's duration. With duration 60000 and SeekPosition 59950, 50 < 100, so both the
			// player and SeekPosition go to 0.
			if((duration - m_SeekInfo.SeekPosition) < 100)
			{
				m_MediaPlayerCtrl.SeekTo(0);
				m_SeekInfo.SeekPosition = 0;
			}

			m_MediaPlayerCtrl.Play();
			// Seeking after Play returns playback to the last recorded position.
			m_MediaPlayerCtrl.SeekTo(m_SeekInfo.SeekPosition);
												
			this.ExecuteClickReleaseCallback();

            lowerUI.TogglePlayPauseButton(false);
		}
	}

    /// <summary>
    /// コンテンツの動画を読み込み、読み込み済みなら再生する
    /// </summary>
    /// <param name="currentContent">再生するコンテンツ</param>
    /// <param name="FirstFrameReadyCallback">最初のフレーム準備完了時のコールバック</param>
	public System.Collections.IEnumerator StartPlayer(ContentsData currentContent, MediaPlayerCtrl.VideoFirstFrameReady FirstFrameReadyCallback)
	{
        CollisionManager.Instance.MenuCollision.CancelAll();
        LocalFilePaths paths = new LocalFilePaths();
        IsStreaming = false;

        string downloadVideoUrl = currentContent.content_download_video_url;
        string streamingVideoUrl = currentContent.content_streaming_video_url;
        // The file name comes from the download URL after PathUtility.GetLeftPartURL. That same
        // name is checked in the temporary cache and then in the data folder.
        string downloadFileName = Path.GetFileName(PathUtility.GetLeftPartURL(downloadVideoUrl));

        string catchFilePath = String.Empty;
        string dataFilePath = String.Empty;

        if (!String.IsNullOrEmpty(downloadFileName))
        {
            catchFilePath = Path.Combine(paths.TemporaryCachePath, downloadFileName);
            dataFilePath = Path.Combine(paths.DataPath, downloadFileName);
        }

        // streaming先を指定している場合は、再生前にservicerのPrepareビデオ処理を呼ぶ
        if(!File.Exists(catchFilePath) && !File.Exists(dataFilePath) && streamingVideoUrl != null && streamingVideoUrl.StartsWith("http"))
        {
            // Streaming is chosen only when neither local copy exists and the streaming URL starts
            // with http. The preload coroutine completes before loading continues.
            IsStreaming = true;

            yield return this.m_MonoBehaviour.StartCoroutine(APIConnecter.Instance.PreloadStreamingVideo(streamingVideoUrl));
        }

        // 動画読み込み済みかどうかを確認
        if (m_MediaPlayerCtrl != null && m_MediaPlayerCtrl.m_strFileName == "Blank.mp4")
        {
            // While the player still holds Blank.mp4 nothing real is loaded, so this branch picks
            // targets and a source. Once another file is loaded, the else branch starts playback
            // instead.
            m_MediaPlayerCtrl.SeekTo(0);
            yield return null;

            // These paths are built by joining the file name onto the WWW-style prefixes, whereas
            // the existence checks use Path.Combine on plain paths, so both must name the same
            // file.
            string cacheWWWPath = paths.TemporaryCacheWWWPath + downloadFileName;
            string dataWWWPath = paths.DataWWWPath + downloadFileName;


            // For any other content type, the targets from a previous load stay in place.
            switch(this.m_ContentsType)
            {
                case Constants.ContentsType.VR:
                    m_MediaPlayerCtrl.m_TargetMaterial = new GameObject[]{GameObject.Find("Sphere")};
                    break;
                case Constants.ContentsType.TwoD:
                    m_MediaPlayerCtrl.m_TargetMaterial = new GameObject[]{TVDisplayGO};
                    this.TVDisplayGO.transform.localRotation = Quaternion.identity;
                    break;
            }

            // Sources are tried in order: temporary cache, data folder, then any non-null
            // streaming URL. If none applies, nothing is loaded and only an error is logged.
            if(File.Exists(catchFilePath))
            {
                m_MediaPlayerCtrl.Load(cacheWWWPath);
            }
            else if(File.Exists(dataFilePath))
            {
                m_MediaPlayerCtrl.Load(dataWWWPath);
            }
            else if(streamingVideoUrl != null)
            {
                m_MediaPlayerCtrl.Load(streamingVideoUrl);
            }
            else
            {
                Debug.LogError("ファイルが存在しないため再生できません");
            }

            m_MediaPlayerCtrl.OnVideoFirstFrameReady = FirstFrameReadyCallback;
        }
        // ビデオの読み込み済み
        else
        {
			// On a sync server the RPC goes out just before Play, so clients learn that playback
			// can start.
			m_MediaPlayerCtrl.m_bLoop = false;

			// client ということを認識する
			bool isSyncServerValid = MenuContext.Instance.IsSyncServerValid;
			bool isSyncClientValid = MenuContext.Instance.IsSyncClientValid;
			// タイミング合わせるため
			if (isSyncServerValid)
			{
				MenuContext.Instance.m_ObjectSync.CallRpcCanMediaPlay();
				m_MediaPlayerCtrl.Play();
			}

            // オブジェクト:　nullの場合
            // 再生IDの場合と再生任意の場合がある
            if (!MenuContext.Instance.m_ObjectSync)
            {
				// Without an object-sync component the player starts here. A sync client that has
				// one does not start playback in this method.
				m_MediaPlayerCtrl.Play();
            }
            
            // 正しく動画が読み込まれた。
        	PlayPossible = Constants.ContentPlayPossible.PlayOK;

			// These objects are looked up by name on every call, so all four must exist in the
			// scene.
			GameObject.Find("BGThumb01").GetComponent<MeshRenderer>().enabled = false;
			GameObject.Find("BGThumb02").GetComponent<MeshRenderer>().enabled = false;
			GameObject.Find("Description").GetComponent<MeshRenderer>().enabled = true;
			GameObject.Find("BGDescription").GetComponent<SpriteRenderer>().enabled = true;

			// 次回再設定のためにnullにしておく。
			m_MediaPlayerCtrl.OnReady = null;
        }
        yield return null;
    }
	
	/// <summary>
	/// 各アップデート処理
	/// </summary>
	public override void OnUpdate()
	{
        // メディアプレイヤー自体がnullはあり得ないはずだが。
        if(m_MediaPlayerCtrl == null)
        {
            return;
        }

		// The state is read once and reused by the end-of-video and loading checks below.
		MediaPlayerCtrl.MEDIAPLAYER_STATE state = m_MediaPlayerCtrl.GetCurrentState();

		// Seek位置の更新
        // 読み込み済みの場合だけ実行する。
        if( m_MediaPlayerCtrl.m_strFileName != "Blank.mp4" )     //初期値でない場合は
        {
            // SeekPosition prefers the live position, then the resume point saved by PauseAndPlay,
            // then 0. For example, a player at 0 with a resume point of 42000 keeps SeekPosition
            // at 42000.
            int seekPosition = m_MediaPlayerCtrl.GetSeekPosition();
            
            // 動作中のSeek情報があれば更新
            if(seekPosition > 0)
            {
                m_SeekInfo.SeekPosition = seekPosition;
            }
            // 再開情報があれば更新
            else if (m_SeekInfo.ResumeSeekPosition > 0)
            {
                m_SeekInfo.SeekPosition = m_SeekInfo.ResumeSeekPosition;
            }
            
            // どれでもなければ0にしておく
            else
            {
                m_SeekInfo.SeekPosition = 0;
            }
        }
        // 動画ファイルがない場合
        else
        {
            // A player still on Blank.mp4 is treated as not playable.
            this.PlayPossible = Constants.ContentPlayPossible.PlayNG;
            m_SeekInfo.SeekPosition = 0;
        }


		int dur = m_MediaPlayerCtrl.GetDuration();
		if (m_PlayTimer != null)
		{
			// The timer receives the scaled value from GetSeekPosition, not raw milliseconds.
			m_PlayTimer.OnUpdate(this.GetSeekPosition());
		}		

		// Tracking runs only for playable content with a known duration, and never on sync
		// clients.
		if(this.IsPlayingPossible() && dur > 0)
		{
            // tracking
            if(!MenuContext.Instance.IsSyncClientValid)
            {
                TrackingManager.Instance.OnUpdate();

				// Seek Bar Frame
				SetTrackingPosition();
			}
		}

		// END判定できない場合で、終端近くの場合は、終了処理を行う
		// 早めに終端近くにシークされて、一時停止する機能
		if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING && m_ContentControlInfo.IsStop == true && IsPlayingPossible() && dur > 5000 && (dur - m_SeekInfo.SeekPosition) < 100)
		{
			// Clearing IsStop makes this pause happen once. With duration 60000 and SeekPosition
			// 59950, the 50 ms remainder triggers it; clips of 5000 ms or less never trigger it.
			m_ContentControlInfo.IsStop = false;

            this.m_MediaPlayerCtrl.Pause();
        }

		// For streamed video, loading shows in any state other than playing, paused or ended. It
		// also shows while playing if SeekPosition equals lastPosition[1]; otherwise it hides.
		if(m_MediaPlayerCtrl.m_strFileName != "Blank.mp4" && IsStreaming)
		{
			if(IsPlayingPossible() && state != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING && state != MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED && state != MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
			{
				ShowLoading();
			}
			else if(IsPlayingPossible() && state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING && m_SeekInfo.lastPosition[1] == m_SeekInfo.SeekPosition)
			{
				ShowLoading();
			}
			else
			{
				LoadingView.Instance.HideLoading();
			}
		}
				
		// Seek 有効時のFocusPlaneの表示
		if(IsPlayingPossible())
		{
			// READY counts as playing here, so Pause, rewind and forward are enabled and Play is
			// disabled.
			if(m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING
				|| m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
			{
                lowerUI.SetEnable("Pause");
                lowerUI.SetEnable("Bwd");
				lowerUI.SetEnable("Fwd");
				lowerUI.SetDisable("Play");
			}
			else
			{
                lowerUI.SetDisable("Pause");
                lowerUI.SetDisable("Bwd");
				lowerUI.SetDisable("Fwd");
				lowerUI.SetEnable("Play");
			}
		}

		// Runs last, after every check above has read this frame's SeekPosition.
		m_SeekInfo.OnUpdate();

	}

	/// <summary>
	/// コンテンツタイプを決定する。
	/// </summary>
	/// <param name="ctype">contents_form : "2d" or "vr"</param>
	public override void SetContentType(string ctype)
	{
		// 一度、MediaPlayerCtrlを再取得
		switch (ctype)
		{
			// Every branch, including unknown types, refetches the player from Sphere. An unknown
			// type leaves m_ContentsType unchanged.
			case "vr":
				m_ContentsType = Constants.ContentsType.VR;
				m_MediaPlayerCtrl = Sphere.GetComponent<MediaPlayerCtrl>();
				break;

			case "2d":
				m_ContentsType = Constants.ContentsType.TwoD;
				m_MediaPlayerCtrl = Sphere.GetComponent<MediaPlayerCtrl>();

				// 2D content also prepares the TV display and disables its SphereMirror if it has
				// one.
				this.SetTVDisplay();
				
				if (this.TVDisplayGO.GetComponent<SphereMirror>() != null)
		            this.TVDisplayGO.GetComponent<SphereMirror>().enabled = false;

				break;
			default:
				m_MediaPlayerCtrl = Sphere.GetComponent<MediaPlayerCtrl>();
				break;
				
		}
	}

	public override void ClientDisconnect()
	{
		if(m_MediaPlayerCtrl != null)
		{
			// 動画が再生可能
			if(IsPlayingPossible())
			{
				// Playable content is paused, and any open dialog is then confirmed through
				// ForceOKClick.
				m_MediaPlayerCtrl.Pause();
			}

			VELDAZA.Dialog.DialogManager.Instance.ForceOKClick();

		}
	}

	public override void ClientConnect()
	{
		if(m_MediaPlayerCtrl != null)
		{
			MediaPlayerCtrl.MEDIAPLAYER_STATE state = m_MediaPlayerCtrl.GetCurrentState();

			// コンテンツ再生が可能
			if(IsPlayingPossible() && state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED && (this.Flags & Constants.MediaUIFlags.DialogOpen) == 0 && this.Flags != 0)
			{
				// Requires a paused, playable video, no DialogOpen bit in Flags, and at least one
				// flag set.
				lowerUI.ShowResumeButton();
			}

			if(IsPlayingPossible() && state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
			{
				// If the video kept playing, a fade coroutine moves from the dim colour to clear.
				m_MonoBehaviour.StartCoroutine(this.ExecFadeColor(new VideoFader.ScreenFadeParameter(0.0f, VideoFader.DEFAULT_DIM_COLOR, Color.clear), null, 0.2f));
			}
		}
	}

	public override void OnApplicationBackground()
	{
        string syncChannel = PlayerPrefs.GetString("Select_Sync_Channel", string.Empty);
        // Dims the screen immediately, using the dim colour as both start and end.
        m_MonoBehaviour.StartCoroutine(this.ExecFadeColor(new VideoFader.ScreenFadeParameter(0f, VideoFader.DEFAULT_DIM_COLOR, VideoFader.DEFAULT_DIM_COLOR), null, 0f));

		bool pauseProcess = false;

		// Both playing and paused players are paused; any other state is left alone.
		if(m_MediaPlayerCtrl != null && m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
		{
			// 再生中の場合はポーズ処理をする
			pauseProcess = true;
		}

		if(m_MediaPlayerCtrl != null && m_MediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
		{
			pauseProcess = true;
		}

		if(pauseProcess)
		{
			m_MediaPlayerCtrl.Pause();
		}

		// 継続ボタンのAPI通信禁止
		lowerUI.HideResumeButton(false);
	}

	public override void OnApplicationForeground()
	{
		string syncChannel = PlayerPrefs.GetString("Select_Sync_Channel", string.Empty);

		// dummyを戻す
		lowerUI.FocusPlane.GetComponent<MeshCollider>().enabled = false;
		// Requires a MakeVRButton component on the Sphere object.
		Sphere.GetComponent<MakeVRButton>().DisabledHandler();

		// VRの黒文字削除
		lowerUI.HideUITexts();

		// 継続ボタンの復活対応
		if(IsPlayingPossible())
		{
			// The resume button returns only for playable content with some flag set. Unplayable
			// content hides it with true, whereas going to the background passes false.
			if(this.Flags != 0)
			{
				lowerUI.ShowResumeButton();
			}
		}
		else
		{
			lowerUI.HideResumeButton(true);
		}
	}
		    
	/// <summary>
	/// 再開地点を取得する
	/// </summary>
	/// <value>再開地点</value>
	public override float GetSeekPosition()
	{
		if (m_MediaPlayerCtrl == null)
		{
			return 0;
		}

		// Returns the player position divided by FORWARD_MARGIN_TIME, or 0 when there is no
		// player, so callers receive the scaled value.
		return m_MediaPlayerCtrl.GetSeekPosition() / FORWARD_MARGIN_TIME;
	}

    /// <summary>
    /// 再生停止する
    /// </summary>
	public override void PlayerUnLoad()
	{
		if (m_MediaPlayerCtrl != null)
		{
			// The player is stopped before its file name is cleared and it is unloaded.
			m_MediaPlayerCtrl.Stop();
			m_MediaPlayerCtrl.m_strFileName = null;
			m_MediaPlayerCtrl.UnLoad();
		}
	}

	private void OnError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, 
							MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
	{
		Debug.LogError(string.Format("errorCode : {0} errorCodeExtra : {1}", errorCode.ToString(), errorCodeExtra.ToString()));
	}
}
