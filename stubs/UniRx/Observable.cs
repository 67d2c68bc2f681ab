// Stand-in for UniRx: Unit, Observable (FromCoroutine, Timer, CatchIgnore, StartAsCoroutine), Subscribe and the main-thread runner, on System.IObserver/IObservable.
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
        public override string ToString() { return "()"; }
    }

    /// <summary>Hidden object whose coroutines run the observables on the frame loop.</summary>
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        internal static MainThreadDispatcher Instance
        {
            get
            {
                // null also after an engine restart, which destroys the old runner
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) { if (!stopped) onNext(value); }
        public void OnError(Exception error) { if (stopped) return; stopped = true; onError(error); }
        public void OnCompleted() { if (stopped) return; stopped = true; onCompleted(); }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Nothing reaches the observer after it has ended (OnError/OnCompleted).
            var safe = new AnonymousObserver<T>(observer.OnNext, observer.OnError, observer.OnCompleted);
            return subscribe(safe);
        }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) { this.action = action; }
        public void Dispose() { var a = action; action = null; a?.Invoke(); }
    }

    public static class Observable
    {
        internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe);
        }

        /// <summary>Starts the coroutine on the runner for each subscription; disposing stops it.</summary>
        internal static IDisposable Run(Func<CancellationToken, IEnumerator> routine)
        {
            var cts = new CancellationTokenSource();
            MainThreadDispatcher.Instance.StartCoroutine(routine(cts.Token));
            return new ActionDisposable(cts.Cancel);
        }

        /// <summary>Steps inner until it ends or the token is cancelled; an exception goes to onError.</summary>
        static IEnumerator Guard(IEnumerator inner, CancellationToken token, Action<Exception> onError, Action onEnd)
        {
            while (true)
            {
                if (token.IsCancellationRequested) yield break;
                bool more;
                try { more = inner.MoveNext(); }
                catch (Exception e) { onError(e); yield break; }
                if (!more) break;
                yield return inner.Current;
            }
            if (!token.IsCancellationRequested && onEnd != null) onEnd();
        }

        /// <summary>Emits Unit and completes when the coroutine ends.</summary>
        public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine)
        {
            return Create<Unit>(o => Run(token => Guard(coroutine(token), token, o.OnError, () => { o.OnNext(Unit.Default); o.OnCompleted(); })));
        }

        /// <summary>The coroutine reports through the observer it is given.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return Create<T>(o => Run(token => Guard(coroutine(o), token, o.OnError, null)));
        }

        /// <summary>Emits 0 once dueTime of game time (Time.deltaTime) has passed, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            float due = (float)dueTime.TotalSeconds;
            return Create<long>(o => Run(token => Wait(due, token, () => { o.OnNext(0L); o.OnCompleted(); })));
        }

        static IEnumerator Wait(float due, CancellationToken token, Action action)
        {
            float elapsed = 0f;
            while (true)
            {
                yield return null;
                if (token.IsCancellationRequested) yield break;
                elapsed += Time.deltaTime;
                if (elapsed >= due) { action(); yield break; }
            }
        }

        /// <summary>An error of type TException is handed to errorAction and the stream just completes.</summary>
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
            where TException : Exception
        {
            return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, e =>
            {
                if (e is TException te) { errorAction(te); o.OnCompleted(); }
                else o.OnError(e);
            }, o.OnCompleted)));
        }

        /// <summary>A coroutine that waits for the stream to end, then gives onResult its last value (or onError the error).</summary>
        public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError = null)
        {
            return MainThreadDispatcher.Instance.StartCoroutine(Await(source, onResult, onError));
        }

        static IEnumerator Await<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            bool done = false, has = false;
            T last = default(T);
            Exception error = null;
            var subscription = source.Subscribe(new AnonymousObserver<T>(x => { has = true; last = x; }, e => { error = e; done = true; }, () => done = true));
            while (!done) yield return null;
            subscription.Dispose();
            if (error != null)
            {
                if (onError != null) onError(error);
                else ExceptionDispatchInfo.Capture(error).Throw();
            }
            else if (has && onResult != null) onResult(last);
        }
    }

    public static class ObservableExtensions
    {
        static readonly Action<Exception> Throw = e => ExceptionDispatchInfo.Capture(e).Throw();

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new AnonymousObserver<T>(_ => { }, Throw, () => { }));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, Throw, () => { }));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, () => { }));
        }
    }
}
