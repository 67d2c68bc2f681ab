/*
 * Plays 360-degree or 2D video through AVPro MediaPlayer components taken from an instantiated
 * sphere prefab, with a second player for a screen saver. CreateSphere must run first, because it
 * finds the players, display, Sphere and progress circle and registers OnVideoEvent and
 * OnScreenSaverVideoEvnet. StartPlayer then resolves a cached file, a data file or a streaming URL
 * into m_PathInfo, and OpenVideoFromFile opens that path with OnPlay queued to start playback once
 * the player is ready. OnUpdate runs each frame and polls the player to drive seek info, tracking,
 * sync RPCs, the loading view and the button UI. Lifecycle handlers for HMD, background and
 * network changes pause the video, dim the screen and show a resume button, and pass state through
 * MenuContext's object sync when a sync session is valid.
 */
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.XR;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>
    /// Handles the playback of videos from either files or streams
    /// </summary>
    public class ProVideoController : BaseVideoController
    {
        /// <summary>
        /// Video size in pixels, filled by GatherProperties and shown only in the ShowGUI panel.
        /// </summary>
        int _width = 0;
        int _height = 0;
        /// <summary>
        /// Set only by the ShowGUI "Fade to Black During Loading" toggle.
        /// </summary>
        bool _useFading = false;

        /// <summary>
        /// Duration in milliseconds divided by FORWARD_MARGIN_TIME in GatherProperties; ShowGUI
        /// multiplies it back by the same constant to get the slider and buffer-bar range in
        /// milliseconds.
        /// </summary>
        private float _durationSeconds = 0f;

        /// <summary>
        /// 再生情報保持
        /// </summary>
        [Serializable]
        public class PathInfo
        {
            /// <summary>
            /// ビデオ再生位置
            /// </summary>
            public MediaPlayer.FileLocation Location;

            /// <summary>
            /// 再生ビデオパス
            /// </summary>
            public string fileName;
        }

        //AVPROVIDEO APIプラグインを利用。プレイヤー、スクリーンセイバー用、画面表示用に

        private PathInfo m_PathInfo;
        /// <summary>
        /// Main playback player, null until CreateSphere runs. OnUpdate and ShowGUI return early on
        /// null, and IsPaused and IsPlaying report false, but most other methods dereference it
        /// directly, so CreateSphere must have run before they are called.
        /// </summary>
        private MediaPlayer MediaPlayerA = null;
        /// <summary>
        /// ScreenSaverCoroutine ends at once when this is null, but ScreenSaverStop dereferences
        /// it, so stopping needs CreateSphere to have run.
        /// </summary>
        private MediaPlayer ScreenSaverPlayer = null;
        private DisplayIMGUI ScreenSaverDisplay = null;

        /// <summary>
        /// Holds the coroutine instance started by DOScreenSaver(true), so DOScreenSaver(false) can
        /// stop that same instance.
        /// </summary>
        protected IEnumerator routine;
        private bool IsFade;
        private IEnumerator FadeCoroutine;
        /// <summary>
        /// Names of recent player events for the ShowGUI panel. AddEvent keeps at most five entries
        /// by dropping the oldest, and OnUpdate also drops one entry each second.
        /// </summary>
        private Queue<string> _eventLog = new Queue<string>(8);
        /// <summary>
        /// Countdown in seconds. OnUpdate decrements it by the frame time and removes an entry when
        /// it falls below zero. ShowGUI uses it as the alpha of the oldest entry, so that entry
        /// fades during its last second.
        /// </summary>
        private float _eventTimer = 1f;

        //APITriggert
        public delegate void VideoFirstFrameReady();

        /// <summary>
        /// One-shot handler. OnVideoEvent calls it on FirstFrameReady and then sets it to null, so
        /// subscribers must subscribe again for each video.
        /// </summary>
        private VideoFirstFrameReady _OnFirstFrameReady;
        public event VideoFirstFrameReady OnFirstFrameReady
        {
            add {
                _OnFirstFrameReady += value;
            }
            remove {
                _OnFirstFrameReady -= value;
            }
        }

        public delegate void VideoReadyToPlay();

        /// <summary>
        /// Replaced, not appended to, by OpenVideoFromFile with OnPlay, so handlers added through
        /// the event before that call are discarded. It is cleared after ReadyToPlay fires and
        /// again inside OnPlay.
        /// </summary>
        private VideoReadyToPlay _OnReadyToPlay;
        public event VideoReadyToPlay OnReadyToPlay
        {
            add {
                _OnReadyToPlay += value;
            }
            remove {
                _OnReadyToPlay -= value;
            }
        }

        public delegate void VideoEnd();

        /// <summary>
        /// Cleared after FinishedPlaying invokes it, so each subscription sees at most one end.
        /// </summary>
        VideoEnd _OnEnd;
        public event VideoEnd OnEnd
        {
            add {
                _OnEnd += value;
            }
            remove {
                _OnEnd -= value;
            }
        }

        public delegate void VideoStarted();

        /// <summary>
        /// Invoked once on the Started event and then set to null. The class exposes no event
        /// accessor for it.
        /// </summary>
        VideoStarted _OnVideoStarted;
        /// <summary>
        /// Returns the number of handlers subscribed to OnEnd, or 0 when none are subscribed, for
        /// example after FinishedPlaying has cleared the list. GetLength(0) on the one-dimensional
        /// invocation array is its length.
        /// </summary>
        public int GetOnEndInvocationCount()
        {
            if (_OnEnd == null)
                return 0;
            else
                return _OnEnd.GetInvocationList().GetLength(0);
        }

        public ProVideoController(MonoBehaviour behavior) : base(behavior)
        {
        }

        /// <summary>
        /// Used with GameObject.Find in CreateSphere. It matches because the instantiated prefab is
        /// renamed "Guru360SphereVideo" and has a child named "Sphere".
        /// </summary>
        public override string SpherePath
        {
            get { return "Guru360SphereVideo/Sphere"; }
        }

        /// <summary>
        /// Added to the camera yaw in SetSphereRotation. SetTrackingPosition subtracts the same 180
        /// degrees to get a sphere-relative yaw.
        /// </summary>
        public override float BaseSphereAngleY
        {
            get
            {
                return 180.0f;
            }
        }

        public override float CorrectionHeight
        {
            get { return (-0.05f); }
        }

        /// <summary>
        /// Reports false instead of throwing when the player or its Control is not yet available.
        /// </summary>
        public override bool IsPaused
        {
            get 
            {
                return MediaPlayerA != null && MediaPlayerA.Control != null && MediaPlayerA.Control.IsPaused();
            }
        }

        public override bool IsPlaying
        {
            get
            {
                return MediaPlayerA != null && MediaPlayerA.Control != null && MediaPlayerA.Control.IsPlaying();
            }
        }

        /// <summary>
        /// Camera yaw captured at the moment SetSphereRotation runs.
        /// </summary>
        float startAngleY;

        /// <summary>
        /// Turns the sphere about Y to the camera yaw plus BaseSphereAngleY. For example, a camera
        /// yaw of 30 gives a sphere yaw of 210. A sync server also sends both angles by RPC. A
        /// valid sync client leaves the rotation unchanged here, and a standalone device (neither
        /// server nor client sync valid) sets it locally.
        /// </summary>
        public override void SetSphereRotation() 
        {
            IsFade = false;
            startAngleY = Camera.main.gameObject.transform.eulerAngles.y;
            
            if (MenuContext.Instance.IsSyncServerValid)
            {
                Sphere.transform.rotation = Quaternion.Euler(new Vector3(0.0f, startAngleY + BaseSphereAngleY, 0.0f));
                MenuContext.Instance.m_ObjectSync.CallRpcSetSphereAngle(startAngleY, BaseSphereAngleY);
            }
            else if (!MenuContext.Instance.IsSyncClientValid)
            {
                Sphere.transform.rotation = Quaternion.Euler(new Vector3(0.0f, startAngleY + BaseSphereAngleY, 0.0f));
            }
        }

        /// <summary>
        /// スクリーンセーバー実行
        /// </summary>
        /// <param name="PlayWaitTime"></param>
        /// <returns></returns>
        public override IEnumerator ScreenSaverCoroutine(float PlayWaitTime = 0)
        {
            // Ends at once when CreateSphere has not yet provided a screen-saver player.
            if (ScreenSaverPlayer == null)
            {
                yield break;
            }

            // Checked where it is opened from: RelativeToPeristentDataFolder.
            string dataFilePath = Application.persistentDataPath + "/" + ScreenSaverFile;

            //キャッシュファイル存在しない場合は作成しに行く
            if (!VideoManager.Instance.IsVideoManagerActive && File.Exists(dataFilePath))
            {
                // Opens the saver file relative to the persistent data folder without autoplay.
                // Playback starts further down, and only for network clients.
                ScreenSaverPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, ScreenSaverFile, false);

                // A positive argument overrides the default wait. For example, 0 falls back to
                // ScreenSaverPlayWaitTime, and 5 waits five seconds.
                float waitTime = (PlayWaitTime > 0) ? PlayWaitTime : ScreenSaverPlayWaitTime;	//待機

                yield return new WaitForSeconds(waitTime);

                 //フェードエフェクト
                if (MenuContext.Instance.NetworkClient)
                {
                    // Network clients hide the progress dot and close an open QR code after
                    // removing its close callback, then fade the FadeSphere in over one second
                    // before playing. Other devices open the file here but do not play it in this
                    // coroutine.
                    ProgressCircleforMenu progress = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
                    progress.HideDot();
                    if (VideoManager.Instance.QRCodeCtrl.IsOpenQRCode)
                    {
                        VideoManager.Instance.QRCodeCtrl.RemoveCloseCallback();
                        VideoManager.Instance.QRCodeCtrl.CloseQRCode();
                    }
                    var FadeSphere = GameObject.Find("FadeSphere").GetComponent<FadeMaterials>();
                    FadeSphere.FadeIn(1.0f);
                    yield return new WaitForSeconds(1.0f);
                    ScreenSaverPlayer.Play();                   // 1秒後に開始
                }
            }
            else
            {
                // Reached when the video manager is active or the saver file is missing; only an
                // open QR code is closed.
                if (VideoManager.Instance.QRCodeCtrl.IsOpenQRCode)
                {
                    VideoManager.Instance.QRCodeCtrl.CloseQRCode();
                }
            }
            yield return null;
        }

        /// <summary>
        /// スクリーンセーバー停止
        /// </summary>
        /// <returns></returns>
        public override void ScreenSaverStop()
        {
            // Stops the saver only if it is playing, and hides its display. The sync command, flag
            // removal and progress dot run in every case, undoing what the Started event and
            // ScreenSaverCoroutine set up.
            if (ScreenSaverPlayer.Control.IsPlaying())
            {
                ScreenSaverPlayer.Stop();
                ScreenSaverDisplay.enabled = false;
            }

            if (MenuContext.Instance.IsSyncClientValid)
            {
                MenuContext.Instance.m_ObjectSync.CallCmdScreenSaverStop();
            }
            RemoveFlags(Constants.MediaUIFlags.ScreenSaver);
            MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().ShowDot();
        }

        /// <summary>
        /// 球面生成
        /// </summary>
        /// <param name="prefab">プレハブ</param>
        public override void CreateSphere(GameObject prefab)
        {
            // An existing sphere is destroyed before the prefab is instantiated. Destroy takes
            // effect at the end of the frame, so the new sphere is taken from the new object.
            if (GameObject.Find(SpherePath))
            {
                UnityEngine.Object.Destroy(GameObject.Find(SpherePath));
            }

            // Renamed so that SpherePath finds this instance on the next CreateSphere call, where
            // it is destroyed before a new one is made.
            GameObject sphereVideo = UnityEngine.GameObject.Instantiate(prefab);
            sphereVideo.name = "Guru360SphereVideo";

            //プラグインの使い方は下記の通り
            //再生状態はMediaPlayerAが再生用
            MediaPlayerA = sphereVideo.transform.Find("MediaPlayerA").GetComponent<MediaPlayer>();
            //スクリーンセーバープレイヤー関係
            ScreenSaverPlayer = sphereVideo.transform.Find("ScreenSaverPlayer").GetComponent<MediaPlayer>();
            // The child names must match the prefab hierarchy: transform.Find returns null for a
            // missing child, and the following GetComponent call would then throw.
            ScreenSaverDisplay = sphereVideo.transform.Find("ScreenSaverDisplay").GetComponent<DisplayIMGUI>();
            //スクリーンセーバーイベント登録
            ScreenSaverPlayer.Events.AddListener(this.OnScreenSaverVideoEvnet);
            // Kept hidden until the screen saver's Started event enables it in
            // OnScreenSaverVideoEvnet.
            ScreenSaverDisplay.enabled = false;
            //Sphereオブジェクト取得
            Sphere = sphereVideo.transform.Find("Sphere").gameObject;
            //SphereのGameオブジェクトのMeshRendererからマテリアル取得
            SphereMeshRenderer = Sphere.GetComponent<MeshRenderer>();
            //ローディングインジゲータ取得
            m_ProgressCircle = sphereVideo.GetComponentInChildren<ProgressCircle>();
            // Shared through MenuContext so other code reaches the circle of the current sphere
            // instance.
            MenuContext.Instance.SetProgressCircle(m_ProgressCircle);

            //タイマー管理
            m_GetGazeInput = Sphere.GetComponent<GetGazeInput>();
            // The gaze input of the new Sphere replaces the one stored in MenuContext.
            MenuContext.Instance.SetGazeInput = m_GetGazeInput;
            //再生プレイヤークラス③
            MediaPlayerA.m_Loop = false;    //リピート無し
            MediaPlayerA.m_AutoStart = false;   //スタートは手動で行う
            //再生プレイヤーイベント登録
            MediaPlayerA.Events.AddListener(this.OnVideoEvent);
        }

        /// <summary>
        /// プレイヤー開始。ビデオファイルをみつけて再生準備
        /// </summary>
        /// <returns></returns>
        public IEnumerator StartPlayer(ContentsData currentContent)
        {
            // A new PathInfo is made for each call, so a previous content's path is not kept.
            // Sources are tried in this order: cached file, data file, then the streaming URL.
            m_PathInfo = new PathInfo();
            CollisionManager.Instance.MenuCollision.CancelAll();
            //キャッシュ格納のパスを取得する。
            LocalFilePaths paths = new LocalFilePaths();

            // Reset to false and set true only when no local copy exists and the streaming URL
            // starts with "http". UpdateLoading shows the loading view only for streaming.
            IsStreaming = false;

            string downloadVideoUrl = currentContent.content_download_video_url;
            string streamingVideoUrl = currentContent.content_streaming_video_url;

            //キャッシュファイル作成
            string downloadFileName = System.IO.Path.GetFileName(PathUtility.GetLeftPartURL(downloadVideoUrl));

            //キャッシュ、ファイルパス。通常ローカルファイルパス
            string cacheFilePath = string.Empty;
            string dataFilePath = string.Empty;

            // When the download URL yields no file name, both paths stay empty, neither
            // File.Exists check can pass, and resolution falls through to the streaming URL.
            if (!string.IsNullOrEmpty(downloadFileName))
            {
                cacheFilePath = Path.Combine(paths.TemporaryCachePath, downloadFileName);
                dataFilePath = Path.Combine(paths.DataPath, downloadFileName);
            }

            //キャッシュ、ファイルパスに画像とビデオファイルが存在しない場合、Streamingデータを探しに行く
            if (!File.Exists(cacheFilePath) && !File.Exists(dataFilePath) && streamingVideoUrl != null && streamingVideoUrl.StartsWith("http"))
            {
                // Set before the preload so that the rest of the player treats this content as
                // streamed while the preload coroutine runs; the method waits for it to finish.
                IsStreaming = true;

                //ビデオファイルの有効性チェック（サーバーに存在するかどうか
                yield return m_MonoBehaviour.StartCoroutine(APIConnecter.Instance.PreloadStreamingVideo(streamingVideoUrl));
            }

            //IsStreamingがTrueの場合PreloadStreamingVideo中になっているので
            //ビーフの情報が正しくない。StreamingVideoの情報を登録

            //ユニティ用パス
            string cacheWWWPath = paths.TemporaryCacheWWWPath + downloadFileName;
            // Formed by plain concatenation of the WWW-style base paths, unlike the Path.Combine
            // file-system paths checked above.
            string dataWWWPath = paths.DataWWWPath + downloadFileName;

            // The same existence checks are repeated after the possible preload. The first match
            // wins, so a cached copy is preferred over a data-folder copy of the same name.
            if (File.Exists(cacheFilePath))
            {
                m_PathInfo.Location = MediaPlayer.FileLocation.AbsolutePathOrURL;
                m_PathInfo.fileName = cacheWWWPath;
            }
            else if (File.Exists(dataFilePath))
            {
                m_PathInfo.Location = MediaPlayer.FileLocation.AbsolutePathOrURL;
                m_PathInfo.fileName = dataWWWPath;
            }
            else if (streamingVideoUrl != null)
            {
                // Any non-null streaming URL is used here, even one that did not start with "http"
                // and so was not preloaded.
                m_PathInfo.Location = MediaPlayer.FileLocation.AbsolutePathOrURL;
                m_PathInfo.fileName = streamingVideoUrl;
            }
            else
            {
                // m_PathInfo keeps its default Location and a null fileName in this case.
                Debug.LogError("ファイルが存在しないため再生できません");
            }
        }

        /// <summary>
        /// パスから再生開始してトラッキングデータ再生
        /// </summary>
        /// <param name="autoStart"></param>
        public void OpenVideoFromFile(bool autoStart)
        {
            // Queues OnPlay as the only ReadyToPlay handler, so when autoStart is false playback
            // begins from OnVideoEvent once the player reports ReadyToPlay. The tracking parameter
            // is inserted and then cleared, so each one is used for a single open.
            _OnReadyToPlay = new VideoReadyToPlay(this.OnPlay);
            MediaPlayerA.OpenVideoFromFile(m_PathInfo.Location, m_PathInfo.fileName, autoStart);
            TrackingInsert(m_TrackingParam);
            m_TrackingParam = null;

            // These objects are found by name each call. GameObject.Find returns null when one is
            // missing, and the GetComponent call would then throw.
            GameObject.Find("BGThumb01").GetComponent<MeshRenderer>().enabled = false;

            GameObject.Find("BGThumb02").GetComponent<MeshRenderer>().enabled = false;

            GameObject.Find("Description").GetComponent<MeshRenderer>().enabled = true;

            GameObject.Find("BGDescription").GetComponent<SpriteRenderer>().enabled = true;

            this.PlayPossible = Constants.ContentPlayPossible.PlayOK;
        }

        /// <summary>
        /// 動画スタート
        /// </summary>
        public override void OnPlay()
        {
            // Cleared before Play so that a later ReadyToPlay event cannot start playback a second
            // time.
            _OnReadyToPlay = null;
            MediaPlayerA.Play();
        }

        public override void SetContentType(string ctype)
        {
            // Any value other than "vr" or "2d" leaves m_ContentsType unchanged.
            switch (ctype)
            {
                case "vr":
                    m_ContentsType = Constants.ContentsType.VR;
                    break;
                case "2d":
                    m_ContentsType = Constants.ContentsType.TwoD;
                    // For 2D, the TV display is set up and bound to the main player. Its
                    // ApplyToMesh component is enabled later, on FirstFrameReady.
                    this.SetTVDisplay();
                    //マテリアルが適応されるビデオプレイヤーの登録
                    TVDisplayGO.GetComponent<ApplyToMesh>().Player = MediaPlayerA;
                    break;
                default:
                    break;
            }
        }

        public override void ShowBrowerOpenConfirmDialog(System.Action callback, string siteUrl)
        {
            // Pauses if playing, then dims from clear to DEFAULT_DIM_COLOR over 0.3 seconds. The
            // dialog is shown only when that fade completes, through ShowDialogCallback.
            if (MediaPlayerA.Control.IsPlaying())
            {
                MediaPlayerA.Pause();
            }

            Action ShowDialogCallback = delegate
            {
                // Marks the dialog as open and stops and disables the VR buttons while the dialog
                // is shown.
                this.Flags |= Constants.MediaUIFlags.DialogOpen;
                this.Sphere.GetComponent<MakeVRButton>().ALLMovingButtonStop();
                this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();
                var okOnClickCallback = new Action(delegate
                {
                    this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();

                    // OK moves the UI from the dialog-open state to the browser-open state. The
                    // link is opened only when this device is not a sync client.
                    this.Flags &= ~Constants.MediaUIFlags.DialogOpen;
                    this.Flags |= Constants.MediaUIFlags.BrowserOpen;
                    //ブラウザ起動
                    if (!MenuContext.Instance.IsSyncClientValid)
                    {
                        AppDocument.OpenLink(siteUrl);
                    }
                    // ダイアログを閉じる
                    VELDAZA.Dialog.DialogManager.Instance.ForceOKClick();
                    return;
                });
                var cancelOnClickCallback = new Action(delegate
                {
                    this.Sphere.GetComponent<MakeVRButton>().EnabledHandler();
                    // Cancel resumes playback through PauseAndPlay when the video is still paused,
                    // which also runs the callback. Otherwise it runs the callback directly.
                    if (MediaPlayerA.Control.IsPaused())
                    {
                        this.PauseAndPlay(callback);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                            // Cleared after use, so the captured callback runs at most once
                            // through this path.
                            callback = null;
                        }
                    }

                    this.Flags &= ~Constants.MediaUIFlags.DialogOpen;
                    // Undoes the opening fade, going from the dim colour back to clear over 0.3
                    // seconds.
                    m_MonoBehaviour.StartCoroutine(this.ExecFadeColor(new VideoFader.ScreenFadeParameter(0.3f, VideoFader.DEFAULT_DIM_COLOR, Color.clear), null, 0f));
                    return;
                });

                VELDAZA.Dialog.DialogManager.Instance.ShowBrowserConfirmDialog(okOnClickCallback, cancelOnClickCallback);
            };

            m_MonoBehaviour.StartCoroutine(ExecFadeColor(new VideoFader.ScreenFadeParameter(0.3f, Color.clear, VideoFader.DEFAULT_DIM_COLOR), ShowDialogCallback, 0f));
        }

        /// <summary>
        /// 動画更新
        /// </summary>
        public override void OnUpdate()
        {
            // Called every frame; does nothing until CreateSphere has provided the player.
            if (this.MediaPlayerA == null)
            {
                return;
            }

            float durationMS = GetDurationMs();

            //ビデオコントロール
            var ctrl = MediaPlayerA.Control;

            // The state is read once, and these same values feed every step below, so all steps in
            // a frame see a consistent snapshot.
            bool CanPlay = ctrl.CanPlay();
            bool isPlaying = ctrl.IsPlaying();
            bool isPaused = ctrl.IsPaused();
            bool isFinished = ctrl.IsFinished();
            bool isBuffering = ctrl.IsBuffering();

            //NDKを使うとProVideoPlayerと同期が取れてしまった。おそらく自力書き込みがとんでいる。
            UpdateSeekInfo();

            // The play timer receives the current position from GetSeekPosition each frame.
            if(m_PlayTimer != null)
            {
               m_PlayTimer.OnUpdate(GetSeekPosition());
            }
            // Tracking runs only when the video can play and reports a positive duration, and
            // never on a valid sync client.
            if (CanPlay
            && durationMS > 0
            && !MenuContext.Instance.IsSyncClientValid)	//クライアント側はトラッキングしてはいかん
            {
                TrackingManager.Instance.OnUpdate();
                SetTrackingPosition();
            }

            // While paused or playing, a sync server sends the matching RPC on every frame, not
            // only when the state changes.
            if (isPaused && MenuContext.Instance.IsSyncServerValid)
            {
                MenuContext.Instance.m_ObjectSync.CallRpcPausing();
            }
            if (isPlaying && MenuContext.Instance.IsSyncServerValid)
            {
                MenuContext.Instance.m_ObjectSync.CallRpcPlay();
            }

            // Removes one log entry per elapsed second, so the list of recent events empties while
            // the player is idle.
            if (_eventLog != null && _eventLog.Count > 0)
            {
                _eventTimer -= Time.deltaTime;
                if (_eventTimer < 0f)
                {
                    _eventLog.Dequeue();
                    _eventTimer = 1f;
                }
            }

           //ローディング表示。
           UpdateLoading(CanPlay,isPaused,isFinished);
            // UpdateLoading runs before this, and the seek info is updated after UpdateErrors once
            // SeekPosition has been refreshed by UpdateSeekInfo.
            UpdateButtonUI(CanPlay, isPlaying, isPaused);
            //ビデオエラーの検知
            UpdateErrors();
            m_SeekInfo.OnUpdate();
        }

        /// <summary>
        /// ビデオの再生位置を取得（トラッキング向け？
        /// </summary>
        protected override void SetTrackingPosition()
        {
            // Produces the view direction relative to the sphere: camera yaw minus sphere yaw
            // minus 180. Example: after SetSphereRotation at a camera yaw of 30, the sphere is at
            // 210, so the same camera yaw gives 30 - 210 - 180 = -360, which eulerAngles
            // normalises to 0. Pitch and roll pass through unchanged.
            var camera = MenuContext.Instance.MainCamera;

            var angle = camera.transform.eulerAngles;
            var rot = Quaternion.Euler(angle.x, camera.transform.eulerAngles.y - Sphere.transform.eulerAngles.y - 180, camera.transform.eulerAngles.z);

            // The position comes from VideoManager's GetSeekPosition rather than from this class
            // directly.
            float pos = VideoManager.Instance.GetSeekPosition();
            MenuContext.Instance.trackingParam.SetPositions(rot.eulerAngles, pos);
        }

        /// <summary>
        /// 現在の再生位置情報を取得
        /// </summary>
        void UpdateSeekInfo()
        {
            // The time is truncated to whole milliseconds. A value of 0 or less, which includes
            // NaN or infinity because GetCurrentDurationMs maps those to 0, falls back to a
            // positive resume position, otherwise to 0. Example: at 0 ms with ResumeSeekPosition
            // 5000, SeekPosition becomes 5000.
            int ms = (int)GetCurrentDurationMs();
            if (ms > 0)
            {
                m_SeekInfo.SeekPosition = ms;
            }
            else if (m_SeekInfo.ResumeSeekPosition > 0)
            {
                m_SeekInfo.SeekPosition = m_SeekInfo.ResumeSeekPosition;
            }
            else
            {
                m_SeekInfo.SeekPosition = 0;
            }
        }

        /// <summary>
        /// エラー検知
        /// </summary>
        void UpdateErrors()
        {
            // Polled from OnUpdate, so a reported error is logged on every frame in which the
            // control returns something other than None.
            ErrorCode err = MediaPlayerA.Control.GetLastError();
            if (err != ErrorCode.None)
            {
                Debug.LogError("[AVProVideo] Error: " + Helper.GetErrorMessage(err));
            }
        }

        /// <summary>
        /// クライアント接続時に、UIが表示状態なら再生中でも再生ボタンを表示してしまう
        /// </summary>
		public override void ClientConnect()
        {
            // On a paused, playable video with no dialog open and at least one UI flag set, the
            // screen is dimmed and the resume button shown after 0.3 seconds, and a command is
            // sent if object sync exists. A playing video instead has its fade cleared.
            if (MediaPlayerA != null)
            {
                var ctrl = MediaPlayerA.Control;


                if (IsPlayingPossible() && ctrl.IsPaused())
                {
                    if ((Flags & Constants.MediaUIFlags.DialogOpen) == 0
                    && Flags != 0)
                    {
                        // The UniRx timer delays the dim and the resume button by 0.3 seconds
                        // without a coroutine.
                        Observable.Timer(TimeSpan.FromSeconds(0.3)).Subscribe(_ => { DoFadeDim(); lowerUI.ShowResumeButton(); });

                        if (MenuContext.Instance.m_ObjectSync != null)
                        {
                           MenuContext.Instance.m_ObjectSync.CallCmdShowResumeButton();
                        }
                    }
                }
                else if (IsPlayingPossible() && ctrl.IsPlaying())
                {
                    DoFadeClear();
                }
            }
        }

        /// <summary>
        /// ローディング表示の管理。
        /// </summary>
        /// <param name="CanPlay">再生準備が可能かどうか</param>
        /// <param name="isPaused"></param>
        /// <param name="isFinished"></param>
        private void UpdateLoading(bool CanPlay, bool isPaused, bool isFinished)
        {
            //ビデオがストリーミングの場合だけローディングを表示
            if (IsStreaming)
            {
                // When CanPlay is false and the video has not finished, the loading view is shown;
                // when CanPlay is true, the last branch hides it.
                if (!CanPlay && !isFinished)     //ビデオ再生準備中
                {
                    ShowLoading();
                }
                else if (!CanPlay && isPaused == true)      //再生準備はできているが、PauseフラグがONになっているとき
                {
                    ShowLoading();
                }
                else
                {
                    SingletonMonoBehaviour<LoadingView>.Instance.HideLoading();
                    if (!CollisionManager.Instance.ContentsCollision.m_IsFocusPlane
                    && MenuContext.Instance.GetLensType == Constants.LensType.Two
                    && !VideoManager.Instance.ButtonListIsNullEmpty())
                    {
                        // The progress circle fades in only when no content focus plane is active,
                        // the lens type is Two and the VR button list is not empty.
                        MenuContext.Instance.GetProgressCircle<ProgressCircle>().FadeIn();
                    }
                }
            }
        }

        /// <summary>
        /// Started enables the saver display and sets the ScreenSaver flag; ScreenSaverStop
        /// reverses both. Every saver event is logged.
        /// </summary>
        public void OnScreenSaverVideoEvnet(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.Started:
                    ScreenSaverDisplay.enabled = true;
                    AddFlags(Constants.MediaUIFlags.ScreenSaver);
                    break;
            }

            Debug.Log("ScreenSaver MediaPlayerEvent: " + et.ToString());
        }

        /// <summary>
        /// Each one-shot delegate is set to null after it runs, so it fires once per subscription.
        /// A non-None error code is logged whatever the event type, and every event is recorded by
        /// AddEvent.
        /// </summary>
        public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    if (_OnReadyToPlay != null)
                    {
                        _OnReadyToPlay();
                        _OnReadyToPlay = null;
                    }
                    break;

                case MediaPlayerEvent.EventType.Started:
                    if (_OnVideoStarted != null)
                    {
                        _OnVideoStarted();
                        _OnVideoStarted = null;
                    }
                    break;

                case MediaPlayerEvent.EventType.FirstFrameReady:
                    if (this.m_ContentsType == Constants.ContentsType.TwoD)
                    {
                        // For 2D content the mesh starts receiving video frames only once the
                        // first frame is ready.
                        this.TVDisplayGO.GetComponent<ApplyToMesh>().enabled = true;
                    }
                    if (_OnFirstFrameReady != null)
                    {
                        _OnFirstFrameReady();
                        _OnFirstFrameReady = null;
                    }
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    if(_OnEnd != null)
                    {
                        _OnEnd();
                        _OnEnd = null;
                    }
                    break;
                case MediaPlayerEvent.EventType.Closing:
                  break;
            }
            if (errorCode != ErrorCode.None)
            {
                Debug.LogError("ProVideoController errorCode : " + errorCode.ToString());
            }
            AddEvent(et);
        }

        /// <summary>
        /// Example: a sixth entry drops the oldest one and restarts the fade timer, so the new
        /// oldest entry is shown at full alpha.
        /// </summary>
        private void AddEvent(MediaPlayerEvent.EventType et)
        {
            Debug.Log("MediaPlayerEvent: " + et.ToString());

            _eventLog.Enqueue(et.ToString());
            if (_eventLog.Count > 5)
            {
                _eventLog.Dequeue();
                _eventTimer = 1f;
            }
        }

        //2Dコンテンツ用のマテリアルを貼り付ける
        public override void SetTVDisplay()
        {
            // Afterwards the display gets the video-mapping material from MenuContext and has its
            // local rotation reset to identity.
            base.SetTVDisplay();
            //2D用マテリアル利用部分
            this.TVDisplayGO.GetComponent<MeshRenderer>().material = MenuContext.Instance.m_MaterialContent.VideoMappingMaterials;
            //回転角度を初期化。2D向け
            this.TVDisplayGO.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// UI状態管理。ビデオのUIタップ可能かなどを管理
        /// </summary>
        private void UpdateButtonUI(bool CanPlay, bool isPlaying, bool isPaused)
        {
            // Nothing changes when the video cannot play, or when it can play but is neither
            // playing nor paused.
            if (CanPlay)
            {
                if (isPlaying)
                {
                    //巻き戻し、早送り、再生ボタン、ポーズボタンはクリックを有効、他ボタンをクリックを無効
                    lowerUI.SetEnable("Bwd");
                    lowerUI.SetEnable("Fwd");
                    lowerUI.SetDisable("Play");
                    lowerUI.SetEnable("Pause");
                }
                else if (isPaused)
                {
                    lowerUI.SetDisable("Pause");
                    lowerUI.SetDisable("Bwd");
                    lowerUI.SetDisable("Fwd");
                    lowerUI.SetEnable("Play");
                }
            }
        }

        public override void TVDisplayMeshEnabled(bool enabled)
        {
            if (TVDisplayGO != null)
            {
                // Does nothing when no TV display exists, for example for VR content that never
                // called SetTVDisplay.
                TVDisplayGO.GetComponent<MeshRenderer>().enabled = enabled;
            }
        }

        public override float GetSeekPosition()
        {
            // The current time in milliseconds divided by FORWARD_MARGIN_TIME; ShowGUI uses the
            // same divisor for its duration.
            return GetCurrentDurationMs() / FORWARD_MARGIN_TIME;
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        public override void OnPause()
        {
            // Acts only while playing. It then runs the pending click-release callback and
            // switches the lower UI button to its paused state.
            if (this.MediaPlayerA.Control.IsPlaying())
            {
                this.MediaPlayerA.Pause();
                ExecuteClickReleaseCallback();

                this.lowerUI.TogglePlayPauseButton(isPause: true);
            }
        }

        public void Pause()
        {
            // Pauses unconditionally, without any callback or UI update.
            this.MediaPlayerA.Pause();
        }

        /// <summary>
        /// 巻き戻し
        /// </summary>
        public override void OnRewind(Action callback = null)
        {
            // The callback is stored and then run by ExecuteClickReleaseCallback even when the
            // video is not playing, so callers always get it back.
            m_ClickReleaseCallback = callback;
            if (this.MediaPlayerA.Control.IsPlaying())
            {
                // Steps back by REWIND_AND_FORWARD_MILLISECOND. When the current time is at or
                // below that step, the result is clamped to 0, and the VR button animation is
                // reset to the same time.
                float jump = this.GetCurrentDurationMs() - REWIND_AND_FORWARD_MILLISECOND;
                if (jump > 0)
                {
                    Seek(jump);
                    Sphere.GetComponent<MakeVRButton>().ReSetupButtonAnimation(jump);
                }
                else
                {
                    Seek(0);
                    Sphere.GetComponent<MakeVRButton>().ReSetupButtonAnimation(0);
                }
            }
            ExecuteClickReleaseCallback();
        }

        /// <summary>
        /// 早送り
        /// </summary>
        public override void OnFastForward(Action callback = null)
        {
            m_ClickReleaseCallback = callback;
            if (this.MediaPlayerA.Control.IsPlaying())
            {
                // Steps forward only if the target stays before the duration. Otherwise it seeks
                // to the duration minus FORWARD_MARGIN_TIME, so the position lands just short of
                // the end.
                if (this.GetDurationMs() > this.GetCurrentDurationMs() + REWIND_AND_FORWARD_MILLISECOND)
                {
                    float jump = this.GetCurrentDurationMs() + REWIND_AND_FORWARD_MILLISECOND;
                    Seek(jump);
                }
                else
                {
                    Seek(this.GetDurationMs() - FORWARD_MARGIN_TIME);
                }
            }
            ExecuteClickReleaseCallback();
        }

        /// <summary>
        /// 再生位置を変える
        /// </summary>
        /// <param name="timeMS">ＭＳを秒数に変換すると再生位置が出る。</param>
        public override void Seek(float timeMS)
        {
            // Takes a time in milliseconds, the same unit returned by GetCurrentDurationMs.
            MediaPlayerA.Control.Seek(timeMS);
        }

        /// <summary>
        /// 再生、一時停止
        /// </summary>
        public override void PauseAndPlay(Action callback = null)
        {
            // The callback is stored first. When playing, OnPause runs it. Otherwise the resume
            // position is recorded from GetSeekPosition before Play, a sync server sends the
            // current millisecond time by RPC, and then the callback runs and the button switches
            // to its playing state.
            m_ClickReleaseCallback = callback;
            if (this.MediaPlayerA.Control.IsPlaying())
            {
                this.OnPause();
            }
            else
            {
                int duration = m_PlayTimer.ContentsDurationTime;
                //マスターならレジューム位置を適応させる
                m_SeekInfo.ResumeSeekPosition = (int)GetSeekPosition();
                this.MediaPlayerA.Play();

                if (MenuContext.Instance.IsSyncServerValid)
                {
                    MenuContext.Instance.m_ObjectSync.CallRpcMediaSeekTo(GetCurrentDurationMs());
                }

                ExecuteClickReleaseCallback();
                this.lowerUI.TogglePlayPauseButton(isPause: false);
            }
        }

        public override void SeekToPlay(float timeMs)
        {
            // Seeks, then resumes playback if the player was paused; a stopped player is not
            // started.
            MediaPlayerA.Control.Seek(timeMs);
            if (MediaPlayerA.Control.IsPaused())
            {
                MediaPlayerA.Play();
            }
        }

        /// <summary>
        /// 再生ディレーションを取得。動作実績有
        /// </summary>
        /// <returns></returns>
        public float GetDurationMs()
        {
            // Duration in milliseconds as reported by the player's Info.
            return MediaPlayerA.Info.GetDurationMs();
        }

        /// <summary>
        /// 現在の再生ディレーションを取得。動作実績有
        /// </summary>
        /// <returns></returns>
        public float GetCurrentDurationMs()
        {
            // Maps NaN and infinity to 0, so callers that test for a positive value, such as
            // UpdateSeekInfo, treat an unknown time as no position.
            var ms = MediaPlayerA.Control.GetCurrentTimeMs();
            if (Single.IsInfinity(ms)) {
                return 0;
            }
            if (Single.IsNaN(ms)) {
                return 0;
            }
            return ms;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public override void OnBack()
        {
        }

        /// <summary>
        /// プレイヤーをアンロード
        /// </summary>
        /// <returns></returns>
        public override IEnumerator UnloadPlayer()
        {
            // Only VR content has buttons to remove; the method then yields for one frame.
            if (m_ContentsType == Constants.ContentsType.VR)
            {
                //ボタンのアンロード
                RemoveAllVRButtons();
            }
            yield return null;
        }

        /// <summary>
        /// スクリーンセーバーのスタート、ストップ
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public override void DOScreenSaver(bool status, float waitTime = 0f)
        {
            // true starts the screen saver coroutine and keeps it in routine. false stops that
            // instance, shows the progress dot and fades the FadeSphere out over 0.5 seconds
            // unless a QR code is open. It then calls ScreenSaverStop through VideoManager's
            // current controller.
            if (status)
            {
                routine = this.ScreenSaverCoroutine(waitTime);
                m_MonoBehaviour.StartCoroutine(routine);
            }
            else
            {
                m_MonoBehaviour.StopCoroutine(routine);
                routine = null;
                MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().ShowDot();
                if (VideoManager.Instance.QRCodeCtrl == null)
                {
                   var FadeSphere = GameObject.Find("FadeSphere").GetComponent<FadeMaterials>();
                   FadeSphere.FadeOut(0.5f);
                }
                else if (!VideoManager.Instance.QRCodeCtrl.IsOpenQRCode)
                {
                   var FadeSphere = GameObject.Find("FadeSphere").GetComponent<FadeMaterials>();
                   FadeSphere.FadeOut(0.5f);
                }
                VideoManager.Instance.VideoController.ScreenSaverStop();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void OnStop()
        {
            // Stops the player when it is paused, seeking or playing; in any other state nothing
            // is called.
            if (MediaPlayerA.Control.IsPaused())
            {
                MediaPlayerA.Stop();
            }
            else if (MediaPlayerA.Control.IsSeeking())
            {
                MediaPlayerA.Stop();
            }
            else if (MediaPlayerA.Control.IsPlaying())
            {
                MediaPlayerA.Stop();
            }
        }

        public override void OnHome()
        {
        }

        /// <summary>
        /// HMDを着脱時に呼ばれ、HMDを着けた場合の処理をする。
        /// </summary>
        public override void OnHmdMounted()
        {
           // Pauses first and clears the unmounted flag. A playable video with UI flags set gets
           // its focus collider and VR buttons disabled and the resume button shown; otherwise the
           // resume button is hidden. A network server re-enables rotation sync.
           if (MediaPlayerA.Control.IsPlaying())
           {
             MediaPlayerA.Pause();
           }
            IsHmdUnMounted = false;
            this.lowerUI.HideUITexts();

            if (IsPlayingPossible())
            {
                if (Flags != 0)
                {
                    this.lowerUI.FocusColliderEnabled<Collider>(false);
                    this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();
                    this.lowerUI.ShowResumeButton();
                }
            }
            else
            {
                lowerUI.HideResumeButton(isForce: true);
            }
            if (MenuContext.Instance.NetworkSever) {
                MenuContext.Instance.IsSyncRotation = true;
            }
        }

        /// <summary>
        /// HMDをはずした時、呼ばれる。
        /// </summary>
        public override void OnHmdUnMounted()
        {
            // Marks the HMD as removed, which makes OnApplicationBackground skip its work, then
            // dims, pauses and hides the resume button. A network server also stops rotation sync.
            IsHmdUnMounted = true;
            DoFadeDim();
            MediaPlayerA.Pause();
            lowerUI.HideResumeButton(isForce: true);

            if (MenuContext.Instance.NetworkSever) {
                MenuContext.Instance.IsSyncRotation = false;
            }
        }

        /// <summary>
        /// アプリケーションがバックグラウンドになった場合（シェアボタンを押した等
        /// </summary>
        public override void OnApplicationBackground()
        {
            if (MenuContext.Instance.NetworkSever) {
                MenuContext.Instance.IsSyncRotation = false;
            }

            // Returns early when the HMD is already off, because OnHmdUnMounted has already dimmed
            // and paused the video.
            if (IsHmdUnMounted) {
                return;
            }

            DoFadeDim();
            CollisionManager.Instance.ContentsCollision.CancelAll();
            this.m_ProgressCircle.StopProgress();
            this.MediaPlayerA.Pause();
            lowerUI.HideResumeButton(isForce: true);
        }

        /// <summary>
        /// アプリケーションがフォアグランドに
        /// </summary>
        public override void OnApplicationForeground()
        {
            // Rotation sync is switched back on unconditionally. A server with valid sync
            // broadcasts through an RPC; a server without it, a client with valid sync, or a
            // standalone device handles it locally. A client without valid sync does nothing
            // further.
            this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();
            lowerUI.FocusColliderEnabled<Collider>(false);
            MenuContext.Instance.IsSyncRotation = true;

            if (MenuContext.Instance.NetworkSever)
            {
                if (MenuContext.Instance.IsSyncServerValid)
                {
                    MenuContext.Instance.m_ObjectSync.CallRpcServerBackgroundToForground();
                }
                else
                {
                    this.ServerBackgroundToForground();
                }
            }
            else if (MenuContext.Instance.NetworkClient)
            {
                if (MenuContext.Instance.IsSyncClientValid)
                {
                    this.ServerBackgroundToForground();
                }
            }
            else
            {
                this.ServerBackgroundToForground();
            }
        }

        /// <summary>
        /// クライアント切断時に、ビデオを一時停止してボタンを非表示
        /// </summary>
        public override void ClientDisconnect()
        {
            // Same as ServerDisconnect except that the focus collider is left as it is.
            DoFadeDim();
            this.m_ProgressCircle.StopProgress();
            this.MediaPlayerA.Pause();
            this.lowerUI.HideResumeButton(isForce: true);
        }

        /// <summary>
        /// サーバー切断時に、ビデオを一時停止してボタンを非表示
        /// </summary>
        public override void ServerDisconnect()
        {
            DoFadeDim();
            this.m_ProgressCircle.StopProgress();
            lowerUI.FocusColliderEnabled<Collider>(false);
            this.MediaPlayerA.Pause();
            this.lowerUI.HideResumeButton(isForce: true);
        }

        /// <summary>
        /// サーバー接続時、クライアントに送る前にビデオの一時停止、ボタン表示
        /// </summary>
        public override void ServerConnect()
        {
            // Pauses and shows the resume button so that playback restarts only when the user
            // chooses to resume.
            DoFadeDim();
            this.MediaPlayerA.Pause();
            this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();
            this.lowerUI.ShowResumeButton();
        }

        /// <summary>
        /// サーバー時にバックグラウンドからフォアグランドになった時に、ビデオを一時停止してボタンを表示
        /// </summary>
		public override void ServerBackgroundToForground()
        {
            // The resume button is shown in both branches when the video is playable; a valid sync
            // client also sends the command to the server. The message is logged at error level on
            // every call.
            this.MediaPlayerA.Pause();
            DoFadeDim();
            this.Sphere.GetComponent<MakeVRButton>().DisabledHandler();
            this.lowerUI.FocusColliderEnabled<Collider>(false);
            if (IsPlayingPossible())
            {
                if (MenuContext.Instance.IsSyncClientValid)
                {
                    this.lowerUI.ShowResumeButton();
                    MenuContext.Instance.m_ObjectSync.CallCmdServerBackgroundToForground();
                }
                else
                {
                    this.lowerUI.ShowResumeButton();
                }
            }
            Debug.LogError("ServerBackgroundToForground");
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void CloseVideo()
        {
            MediaPlayerA.CloseVideo();
        }

        /// <summary>
        /// 再生アプリの終了タイミングで呼ばれるメソッド？特に使われてない
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// ボディと再生情報を集める
        /// </summary>
        private void GatherProperties()
        {
            // Skipped until the player and its Info exist.
            if (MediaPlayerA != null && MediaPlayerA.Info != null)
            {
                _width = MediaPlayerA.Info.GetVideoWidth();
                _height = MediaPlayerA.Info.GetVideoHeight();
                _durationSeconds = MediaPlayerA.Info.GetDurationMs() / FORWARD_MARGIN_TIME;
            }
        }

        /// <summary>
        /// 再生情報
        /// </summary>
        public override void ShowGUI()
        {
            //AVPROVIDEO提供のサンプルシーンから使わないものを削除して使用
            if (this.MediaPlayerA == null)
            {
                return;
            }

            // Immediate-mode GUI panel, so it must be called from an OnGUI context. Its toggles,
            // slider and buttons act directly on MediaPlayerA.
            if (this.MediaPlayerA.Control != null)
            {
                GatherProperties();
                GUILayout.BeginVertical("box");

                GUILayout.Label("Loaded: " + this.MediaPlayerA.m_VideoPath);
                GUILayout.Label(string.Format("Size: {0}x{1} FPS: {3} Duration: {2}ms", _width, _height, this.MediaPlayerA.Info.GetDurationMs(), this.MediaPlayerA.Info.GetVideoFrameRate().ToString("F2")));
                GUILayout.Label("Updates: " + this.MediaPlayerA.TextureProducer.GetTextureFrameCount() + "    Rate: " + this.MediaPlayerA.Info.GetVideoDisplayRate().ToString("F1"));

                GUILayout.BeginHorizontal();
                _useFading = GUILayout.Toggle(_useFading, "Fade to Black During Loading");
                // This writes straight to the player setting, so it can override the false value
                // that CreateSphere sets.
                this.MediaPlayerA.m_AutoStart = GUILayout.Toggle(this.MediaPlayerA.m_AutoStart, "Auto Play After Load");

                bool prevLooping = this.MediaPlayerA.m_Loop;
                bool looping = GUILayout.Toggle(prevLooping, "Loop");
                // SetLooping is called only when the toggle changes, not on every GUI pass.
                if (looping != prevLooping)
                {
                    this.MediaPlayerA.m_Loop = looping;
                    this.MediaPlayerA.Control.SetLooping(looping);
                }
                GUILayout.EndHorizontal();

                int seek = (int)this.MediaPlayerA.Control.GetCurrentTimeMs();
                // The slider range goes from 0 to the duration in milliseconds, rebuilt from
                // _durationSeconds.
                int newSeek = (int)GUILayout.HorizontalSlider(seek, 0f, _durationSeconds * FORWARD_MARGIN_TIME);
                Rect lastRect = GUILayoutUtility.GetLastRect();

                // A 4-pixel green strip along the bottom of the slider. It starts after the thumb
                // width and covers the remaining width times the buffering progress; for example,
                // 0.5 fills half of it.
                float updateBarHalfWidth = GUI.skin.horizontalSliderThumb.CalcSize(GUIContent.none).x;
                Rect barRect = lastRect;
                GUI.color = Color.green;
                barRect.xMin += updateBarHalfWidth;
                barRect.y = barRect.yMax - 4f;
                barRect.width -= updateBarHalfWidth * 1f;
                barRect.width *= this.MediaPlayerA.Control.GetBufferingProgress();
                barRect.height = 4f;
                GUI.DrawTexture(barRect, Texture2D.whiteTexture, ScaleMode.StretchToFill);

                GUI.color = Color.green;
                int bufferedCount = this.MediaPlayerA.Control.GetBufferedTimeRangeCount();
                float start = 0f, end = 0f;
                for (int iTimes = 0; iTimes < bufferedCount; iTimes++)
                {
                    start = 0f;
                    end = 0f;
                    if (this.MediaPlayerA.Control.GetBufferedTimeRange(iTimes, ref start, ref end))
                    {
                        // Each buffered range is mapped onto the bar as the offset plus the usable
                        // width times (time / duration). Example: with a duration of 60000 ms, the
                        // range 15000 to 30000 and a usable width of 200, it spans 50 to 100
                        // pixels past the offset.
                        barRect.xMin = updateBarHalfWidth + lastRect.x + ((lastRect.width - updateBarHalfWidth * 1f) * (start / (_durationSeconds * FORWARD_MARGIN_TIME)));
                        barRect.xMax = updateBarHalfWidth + lastRect.x + ((lastRect.width - updateBarHalfWidth * 1f) * (end / (_durationSeconds * FORWARD_MARGIN_TIME)));
                        GUI.DrawTexture(barRect, Texture2D.whiteTexture, ScaleMode.StretchToFill);
                    }
                }
                GUI.color = Color.white;

                // Seeks only when the truncated slider value differs from the truncated current
                // time.
                if (newSeek != seek)
                {
                    this.MediaPlayerA.Control.Seek(newSeek);
                }

                if (!this.MediaPlayerA.Control.IsPlaying())
                {
                    if (GUILayout.Button("Play"))
                    {
                        this.MediaPlayerA.Control.Play();
                    }
                }
                else
                {
                    if (GUILayout.Button("Pause"))
                    {
                        this.MediaPlayerA.Control.Pause();
                    }
                }

                GUILayout.Space(8f);

                GUILayout.Label("Recent Events: ");
                GUILayout.BeginVertical("box");
                int eventCounter = 0;
                foreach (string ev in _eventLog)
                {
                    GUI.color = Color.white;
                    // Only the oldest entry is faded, using _eventTimer as its alpha; later
                    // entries are drawn in solid white.
                    if (eventCounter == 0)
                    {
                        GUI.color = new Color(1f, 1f, 1f, _eventTimer);
                    }
                    GUILayout.Label(ev);
                    eventCounter++;
                }
                GUILayout.EndVertical();
                GUI.color = Color.white;


                GUILayout.EndVertical();
            }
        }

        public void ShowApplicationStatusGUI()
        {
        }

        /// <summary>
        /// 再生情報
        /// </summary>
        public override void HideGUI()
        {

        }
    }
}
