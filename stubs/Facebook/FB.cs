// Stand-in for the Facebook SDK (Facebook.Unity): FB.Init, IsInitialized, ActivateApp and ShareLink, with IShareResult.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    /// <summary>
    /// No Facebook here: Init succeeds on the next frame, and a share is written to the engine's output
    /// and answered on the next frame as posted.
    /// </summary>
    public static class FB
    {
        static EngineOptions s_Run;
        static bool s_Initialized;
        static int s_Posts;

        /// <summary>Initialized in the current engine run.</summary>
        public static bool IsInitialized { get { return s_Initialized && s_Run == Engine.Options; } }

        /// <summary>
        /// onHideUnity and authResponse are ignored here. The Facebook SDK can call onHideUnity
        /// when its own interface covers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            var run = Engine.Options;
            Engine.Post(() =>
            {
                s_Run = run;
                s_Initialized = true;
                s_Posts = 0;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            if (!IsInitialized) throw new InvalidOperationException("FB.Init() has not been called");
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
                                     Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB.Init() has not been called");
            string url = contentURL == null ? "" : contentURL.ToString();
            Engine.Options.Out.WriteLine("Facebook share: " + url);
            string postId = "post_" + (++s_Posts);
            Engine.Post(() =>
            {
                if (callback != null) callback(new ShareResult(postId));
            });
        }

        sealed class ShareResult : IShareResult
        {
            public ShareResult(string postId) { PostId = postId; }
            /// <summary>
            /// A share is never cancelled and never fails here, unlike the SDK, whose share dialog
            /// the user can cancel.
            /// </summary>
            public bool Cancelled { get { return false; } }
            public string Error { get { return null; } }
            public string PostId { get; private set; }
        }
    }
}
