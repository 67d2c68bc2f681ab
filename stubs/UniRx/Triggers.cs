// Stand-in for UniRx.Triggers: UpdateAsObservable through an update trigger component on the object.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UniRx.Triggers
{
    public sealed class ObservableUpdateTrigger : MonoBehaviour
    {
        // Kept outside the component's fields, so a copy made by Instantiate starts with no subscribers.
        static readonly ConditionalWeakTable<ObservableUpdateTrigger, List<IObserver<Unit>>> subscribers =
            new ConditionalWeakTable<ObservableUpdateTrigger, List<IObserver<Unit>>>();

        List<IObserver<Unit>> Observers { get { return subscribers.GetValue(this, _ => new List<IObserver<Unit>>()); } }

        void Update()
        {
            foreach (var o in Observers.ToArray()) o.OnNext(Unit.Default);
        }

        void OnDestroy()
        {
            var list = Observers;
            var all = list.ToArray();
            list.Clear();
            foreach (var o in all) o.OnCompleted();
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return Observable.Create<Unit>(o =>
            {
                Observers.Add(o);
                return new ActionDisposable(() => Observers.Remove(o));
            });
        }
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>
        /// A null or destroyed component throws here in this stub, while UniRx returns an empty
        /// stream for one instead.
        /// </summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return UpdateAsObservable(component.gameObject);
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
