// Stand-in for AVPro Video (RenderHeads): the player's interfaces, event type, error codes and Helper.GetErrorMessage.
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100,
    }

    /// <summary>The player's event: (player, what happened, error code).</summary>
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
        }
    }

    /// <summary>Playback control (times in milliseconds).</summary>
    public interface IMediaControl
    {
        bool CanPlay();
        bool IsPlaying();
        bool IsPaused();
        bool IsFinished();
        bool IsSeeking();
        bool IsBuffering();
        void Play();
        void Pause();
        void Seek(float timeMs);
        float GetCurrentTimeMs();
        void SetLooping(bool looping);
        ErrorCode GetLastError();
        float GetBufferingProgress();
        int GetBufferedTimeRangeCount();
        bool GetBufferedTimeRange(int index, ref float startTimeMs, ref float endTimeMs);
    }

    /// <summary>What is known about the opened media.</summary>
    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
        float GetVideoFrameRate();
        float GetVideoDisplayRate();
    }

    /// <summary>The frames the player has produced.</summary>
    public interface IMediaProducer
    {
        int GetTextureFrameCount();
    }

    public static class Helper
    {
        public static string GetErrorMessage(ErrorCode code)
        {
            switch (code)
            {
                case ErrorCode.None: return "No Error";
                case ErrorCode.LoadFailed: return "Loading failed.  File not found, codec not supported, video resolution too high or insufficient system resources.";
                default: return "Unknown error " + (int)code;
            }
        }
    }
}
