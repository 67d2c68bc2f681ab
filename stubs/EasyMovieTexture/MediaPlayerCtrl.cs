// Stand-in for EasyMovieTexture: MediaPlayerCtrl, a headless player that loads an MP4 file or URL, reads its duration from the header, advances while playing and calls the plug-in's callbacks.
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE
    {
        NOT_READY,
        READY,
        END,
        PLAYING,
        PAUSED,
        STOPPED,
        ERROR,
    }

    /// <summary>Android MediaPlayer error codes, as the plug-in passes them on.</summary>
    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_UNKNOWN = 1,
        MEDIA_ERROR_IO = -1004,
        MEDIA_ERROR_MALFORMED = -1007,
    }

    public delegate void VideoEnd();
    public delegate void VideoReady();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);
    public delegate void VideoFirstFrameReady();

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoError OnVideoError;
    public VideoFirstFrameReady OnVideoFirstFrameReady;

    /// <summary>The loaded file: a name in StreamingAssets, a file:// path or an http(s) URL.</summary>
    public string m_strFileName;
    /// <summary>The objects whose material shows the video (headless: kept only).</summary>
    public GameObject[] m_TargetMaterial;
    public bool m_bLoop;

    MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    int m_LoadId;
    bool m_PlayWhenReady, m_ReadyPending, m_FirstFramePending, m_FirstFrameDone, m_EndPending;
    bool m_ErrorPending;
    MEDIAPLAYER_ERROR m_ErrorExtra;
    double m_PositionMs, m_DurationMs;

    /// <summary>Loads a video; READY (and OnReady) follows once its header is read, ERROR (and OnVideoError) if it cannot be.</summary>
    public void Load(string strFileName)
    {
        UnLoad();
        m_strFileName = strFileName;
        if (string.IsNullOrEmpty(strFileName)) return;
        string location = strFileName.Contains("://")
            ? strFileName
            : System.IO.Path.Combine(Application.streamingAssetsPath, strFileName);
        int id = m_LoadId;
        // Only the MP4 header is read here, for its duration. Nothing is decoded or drawn, so
        // playing is just a clock moved on by frame time, where the plug-in plays the video
        // through a native player.
        Mp4Header.Open(location, (header, error) =>
        {
            if (id != m_LoadId || !this) return;
            if (header == null)
            {
                Debug.LogError("[MediaPlayerCtrl] " + error);
                m_State = MEDIAPLAYER_STATE.ERROR;
                m_ErrorPending = true;
                m_ErrorExtra = error != null && error.StartsWith("Not an MP4")
                    ? MEDIAPLAYER_ERROR.MEDIA_ERROR_MALFORMED
                    : MEDIAPLAYER_ERROR.MEDIA_ERROR_IO;
                return;
            }
            m_DurationMs = header.DurationMs;
            m_State = MEDIAPLAYER_STATE.READY;
            m_ReadyPending = true;
            if (m_PlayWhenReady) Play();
        });
    }

    public void UnLoad()
    {
        m_LoadId++;
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_PlayWhenReady = m_ReadyPending = m_FirstFramePending = m_FirstFrameDone = m_EndPending = m_ErrorPending = false;
        m_PositionMs = m_DurationMs = 0;
    }

    public void Play()
    {
        switch (m_State)
        {
            case MEDIAPLAYER_STATE.NOT_READY:
                m_PlayWhenReady = true;
                break;
            case MEDIAPLAYER_STATE.END:
                m_PositionMs = 0;
                m_State = MEDIAPLAYER_STATE.PLAYING;
                break;
            case MEDIAPLAYER_STATE.READY:
            case MEDIAPLAYER_STATE.PAUSED:
            case MEDIAPLAYER_STATE.STOPPED:
                m_State = MEDIAPLAYER_STATE.PLAYING;
                break;
        }
        if (m_State == MEDIAPLAYER_STATE.PLAYING && !m_FirstFrameDone) m_FirstFramePending = true;
    }

    public void Pause()
    {
        m_PlayWhenReady = false;
        if (m_State == MEDIAPLAYER_STATE.PLAYING) m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    /// <summary>Stops and rewinds to the start.</summary>
    public void Stop()
    {
        m_PlayWhenReady = false;
        if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED ||
            m_State == MEDIAPLAYER_STATE.READY || m_State == MEDIAPLAYER_STATE.END)
        {
            m_State = MEDIAPLAYER_STATE.STOPPED;
            m_PositionMs = 0;
        }
    }

    public void SeekTo(int iSeek)
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        double t = System.Math.Max(0, iSeek);
        if (m_DurationMs > 0) t = System.Math.Min(t, m_DurationMs);
        m_PositionMs = t;
        if (m_State == MEDIAPLAYER_STATE.END && (m_DurationMs <= 0 || t < m_DurationMs)) m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    /// <summary>The position in milliseconds.</summary>
    public int GetSeekPosition() { return (int)m_PositionMs; }

    /// <summary>The duration in milliseconds; -1 until the video is ready.</summary>
    public int GetDuration()
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return -1;
        return (int)m_DurationMs;
    }

    public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }

    void Update()
    {
        if (m_ErrorPending)
        {
            m_ErrorPending = false;
            OnVideoError?.Invoke(MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN, m_ErrorExtra);
        }
        if (m_ReadyPending)
        {
            m_ReadyPending = false;
            OnReady?.Invoke();
        }
        if (m_State == MEDIAPLAYER_STATE.PLAYING)
        {
            if (m_FirstFramePending)
            {
                // The first frame is shown at the current position; the clock runs from the next frame.
                m_FirstFramePending = false;
                m_FirstFrameDone = true;
                OnVideoFirstFrameReady?.Invoke();
            }
            else
            {
                // The position moves by Time.deltaTime, so it halts when Time.timeScale is 0 and
                // jumps on long frames. A native player keeps its own playback clock instead.
                m_PositionMs += Time.deltaTime * 1000.0;
            }
            if (m_State == MEDIAPLAYER_STATE.PLAYING && m_DurationMs > 0 && m_PositionMs >= m_DurationMs)
            {
                if (m_bLoop)
                {
                    m_PositionMs %= m_DurationMs;
                }
                else
                {
                    m_PositionMs = m_DurationMs;
                    m_State = MEDIAPLAYER_STATE.END;
                    m_EndPending = true;
                }
            }
        }
        if (m_EndPending)
        {
            m_EndPending = false;
            OnEnd?.Invoke();
        }
    }

    void OnDestroy()
    {
        m_LoadId++;
    }
}
