// Stand-in for UniRx: ObservableWWW (Post) on the engine's WWW, and WWWErrorException.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// UniRx's version also carries the response text, status code, headers and HasResponse; this
    /// stub keeps only WWW and RawErrorMessage.
    /// </summary>
    public class WWWErrorException : Exception
    {
        public WWW WWW { get; private set; }
        public string RawErrorMessage { get; private set; }

        public WWWErrorException(WWW www) : base(www.error)
        {
            WWW = www;
            RawErrorMessage = www.error;
        }
    }

    public static class ObservableWWW
    {
        /// <summary>Posts the form; emits the response text and completes, or errors with WWWErrorException.</summary>
        public static IObservable<string> Post(string url, WWWForm content)
        {
            return Observable.Create<string>(o => Observable.Run(token => Fetch(new WWW(url, content), o, token)));
        }

        static IEnumerator Fetch(WWW www, IObserver<string> observer, CancellationToken token)
        {
            while (!www.isDone)
            {
                if (token.IsCancellationRequested) yield break;
                yield return null;
            }
            if (token.IsCancellationRequested) yield break;
            if (!string.IsNullOrEmpty(www.error)) observer.OnError(new WWWErrorException(www));
            else { observer.OnNext(www.text); observer.OnCompleted(); }
        }
    }
}
