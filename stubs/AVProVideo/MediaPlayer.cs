// Stand-in for AVPro Video (RenderHeads): MediaPlayer, a headless player that opens an MP4 file or URL, reads its duration from the header, advances while playing and raises the plug-in's events.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToPeristentDataFolder,
        }

        public FileLocation m_VideoLocation = FileLocation.AbsolutePathOrURL;
        public string m_VideoPath;
        public bool m_AutoStart = true;
        public bool m_Loop;

        [NonSerialized] private Playback m_State;
        [NonSerialized] private MediaPlayerEvent m_Events;
        [NonSerialized] private MediaPlayer m_EventsOwner;

        // Owned by this component even if a copy of the component carried the original's references.
        Playback State
        {
            get
            {
                if (m_State == null || m_State.Owner != this) m_State = new Playback(this);
                return m_State;
            }
        }

        public IMediaControl Control { get { return State; } }
        public IMediaInfo Info { get { return State; } }
        public IMediaProducer TextureProducer { get { return State; } }

        public MediaPlayerEvent Events
        {
            get
            {
                if (m_Events == null || !ReferenceEquals(m_EventsOwner, this))
                {
                    m_Events = new MediaPlayerEvent();
                    m_EventsOwner = this;
                }
                return m_Events;
            }
        }

        /// <summary>
        /// Opens a file (relative to the persistent data folder, or an absolute path / file:// URL) or an
        /// http(s) URL. MetaDataReady and ReadyToPlay follow once its header is read; with autoPlay it
        /// then plays. A missing file or failed request raises Error with LoadFailed.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            var s = State;
            if (s.Opened) s.Close(true);
            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("[AVProVideo] No file path specified");
                return false;
            }
            string full = location == FileLocation.RelativeToPeristentDataFolder
                ? Path.Combine(Application.persistentDataPath, path)
                : path;
            s.Open(full, m_Loop);
            return true;
        }

        /// <summary>What the player shows, for the player's tree: state, position / duration (mm:ss), what is open.</summary>
        public string text { get { return State.Describe() + " " + m_VideoPath; } }

        public void Play() { State.Play(); }
        public void Pause() { State.Pause(); }
        /// <summary>Stops playback where it is (the position is kept, as a pause).</summary>
        public void Stop() { State.Pause(); }
        public void CloseVideo() { State.Close(true); }

        /// <summary>
        /// In this stub the clock moves by Time.deltaTime inside Update and nothing is decoded or
        /// drawn; AVPro plays the media on its own decoder.
        /// </summary>
        void Update()
        {
            State.Tick(Time.deltaTime);
        }

        void OnDestroy()
        {
            if (m_State != null && m_State.Owner == this) m_State.Close(false);
        }

        void Raise(MediaPlayerEvent.EventType type, ErrorCode code)
        {
            Events.Invoke(this, type, code);
        }

        /// <summary>The playback state behind Control, Info and TextureProducer.</summary>
        sealed class Playback : IMediaControl, IMediaInfo, IMediaProducer
        {
            public readonly MediaPlayer Owner;
            int m_OpenId;
            bool m_Opening, m_Ready, m_Playing, m_Paused, m_Finished, m_PlayWhenReady, m_Looping;
            bool m_StartedRaised, m_FirstFrameRaised;
            double m_TimeMs, m_DurationMs, m_PlaySeconds;
            int m_Width, m_Height, m_Frames;
            ErrorCode m_LastError = ErrorCode.None;
            readonly Queue<(MediaPlayerEvent.EventType, ErrorCode)> m_Pending = new Queue<(MediaPlayerEvent.EventType, ErrorCode)>();

            public Playback(MediaPlayer owner) { Owner = owner; }

            public bool Opened { get { return m_Opening || m_Ready; } }

            public void Open(string location, bool loop)
            {
                int id = ++m_OpenId;
                m_Opening = true;
                m_Looping = loop;
                m_LastError = ErrorCode.None;
                Mp4Header.Open(location, (header, error) =>
                {
                    if (id != m_OpenId || !Owner) return;
                    m_Opening = false;
                    if (header == null)
                    {
                        m_LastError = ErrorCode.LoadFailed;
                        Debug.LogError("[AVProVideo] " + error);
                        m_Pending.Enqueue((MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed));
                        return;
                    }
                    m_Ready = true;
                    m_DurationMs = header.DurationMs;
                    m_Width = header.Width;
                    m_Height = header.Height;
                    m_Pending.Enqueue((MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None));
                    m_Pending.Enqueue((MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None));
                    if (Owner.m_AutoStart || m_PlayWhenReady) StartPlaying();
                });
            }

            public void Close(bool raise)
            {
                bool was = Opened;
                m_OpenId++;
                m_Opening = m_Ready = m_Playing = m_Paused = m_Finished = m_PlayWhenReady = false;
                m_StartedRaised = m_FirstFrameRaised = false;
                m_TimeMs = m_DurationMs = m_PlaySeconds = 0;
                m_Width = m_Height = m_Frames = 0;
                m_Pending.Clear();
                if (raise && was) m_Pending.Enqueue((MediaPlayerEvent.EventType.Closing, ErrorCode.None));
            }

            void StartPlaying()
            {
                if (m_Finished)
                {
                    m_Finished = false;
                    m_TimeMs = 0;
                }
                m_Playing = true;
                m_Paused = false;
                m_PlayWhenReady = false;
                if (!m_StartedRaised)
                {
                    m_StartedRaised = true;
                    m_Pending.Enqueue((MediaPlayerEvent.EventType.Started, ErrorCode.None));
                }
            }

            /// <summary>One frame: raise what is pending, present a frame, advance the clock, detect the end.</summary>
            public void Tick(float deltaTime)
            {
                Flush();
                if (!m_Playing) return;
                m_Frames++;
                if (!m_FirstFrameRaised)
                {
                    // The first frame is shown at the current position; the clock runs from the next frame.
                    m_FirstFrameRaised = true;
                    m_Pending.Enqueue((MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None));
                }
                else
                {
                    m_TimeMs += deltaTime * 1000.0;
                    m_PlaySeconds += deltaTime;
                }
                if (m_DurationMs > 0 && m_TimeMs >= m_DurationMs)
                {
                    if (m_Looping)
                    {
                        m_TimeMs %= m_DurationMs;
                    }
                    else
                    {
                        m_TimeMs = m_DurationMs;
                        m_Playing = false;
                        m_Finished = true;
                        m_Pending.Enqueue((MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None));
                    }
                }
                Flush();
            }

            void Flush()
            {
                // Listeners may play, pause or reopen; what they cause is raised in the same pass.
                int guard = 0;
                while (m_Pending.Count > 0 && guard++ < 64)
                {
                    var (type, code) = m_Pending.Dequeue();
                    Owner.Raise(type, code);
                }
            }

            public string Describe()
            {
                string state = m_Playing ? "playing" : m_Finished ? "finished" : m_Paused ? "paused" : m_Ready ? "ready"
                    : m_Opening ? "opening" : m_LastError != ErrorCode.None ? "error" : "closed";
                return string.Format("{0} {1:mm\\:ss} / {2:mm\\:ss}", state, TimeSpan.FromMilliseconds(m_TimeMs), TimeSpan.FromMilliseconds(m_DurationMs));
            }

            // ---- IMediaControl ----
            public bool CanPlay() { return m_Ready; }
            public bool IsPlaying() { return m_Playing; }
            public bool IsPaused() { return m_Ready && m_Paused; }
            public bool IsFinished() { return m_Finished; }
            public bool IsSeeking() { return false; }      // seeks complete at once
            /// <summary>
            /// Always false in this stub, unlike AVPro, which reports true while streamed media is
            /// buffering.
            /// </summary>
            public bool IsBuffering() { return false; }

            public void Play()
            {
                if (m_Ready) StartPlaying();
                else if (m_Opening) m_PlayWhenReady = true;
            }

            public void Pause()
            {
                m_PlayWhenReady = false;
                if (!m_Ready) return;
                if (m_Playing || !m_Finished)
                {
                    m_Playing = false;
                    m_Paused = true;
                }
            }

            public void Seek(float timeMs)
            {
                if (!m_Ready) return;
                double t = Math.Max(0.0, timeMs);
                if (m_DurationMs > 0) t = Math.Min(t, m_DurationMs);
                m_TimeMs = t;
                if (m_Finished && (m_DurationMs <= 0 || t < m_DurationMs))
                {
                    m_Finished = false;
                    m_Paused = true;
                }
            }

            public float GetCurrentTimeMs() { return (float)m_TimeMs; }
            public void SetLooping(bool looping) { m_Looping = looping; }
            /// <summary>The error since the last call (reported once).</summary>
            public ErrorCode GetLastError()
            {
                var e = m_LastError;
                m_LastError = ErrorCode.None;
                return e;
            }
            /// <summary>
            /// This stub reports everything buffered as soon as the header is read; AVPro reports
            /// the real progress of streamed media.
            /// </summary>
            public float GetBufferingProgress() { return m_Ready ? 1f : 0f; }
            public int GetBufferedTimeRangeCount() { return m_Ready && m_DurationMs > 0 ? 1 : 0; }

            /// <summary>
            /// In this stub one range always covers the whole duration once ready, where AVPro
            /// lists the ranges actually buffered.
            /// </summary>
            public bool GetBufferedTimeRange(int index, ref float startTimeMs, ref float endTimeMs)
            {
                if (index != 0 || GetBufferedTimeRangeCount() == 0) return false;
                startTimeMs = 0f;
                endTimeMs = (float)m_DurationMs;
                return true;
            }

            // ---- IMediaInfo ----
            public float GetDurationMs() { return (float)m_DurationMs; }
            public int GetVideoWidth() { return m_Width; }
            public int GetVideoHeight() { return m_Height; }
            /// <summary>The header reader does not read sample tables, so the frame rate is unknown (0).</summary>
            public float GetVideoFrameRate() { return 0f; }
            /// <summary>
            /// In this stub the rate is Tick calls per second of play, so it follows the game's
            /// frame rate rather than frames decoded as in AVPro; for example 61 ticks over 1 s
            /// gives 60.
            /// </summary>
            public float GetVideoDisplayRate() { return m_PlaySeconds > 0 ? (float)((m_Frames - 1) / m_PlaySeconds) : 0f; }

            // ---- IMediaProducer ----
            public int GetTextureFrameCount() { return m_Frames; }
        }
    }
}
