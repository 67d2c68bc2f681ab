// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of a state's actions.
using System;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// One action of a state. The Fsm calls OnEnter when its state is entered, OnUpdate each frame while
    /// it is active and not finished, and OnExit when the state is left.
    /// </summary>
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public bool Finished { get; internal set; }

        /// <summary>The GameObject of the Fsm's owner.</summary>
        public GameObject Owner { get { return Fsm == null || Fsm.Owner == null ? null : Fsm.Owner.gameObject; } }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        /// <summary>Marks the action done; when every action of the state is done, the Fsm sends FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
            if (Fsm != null) Fsm.ActionFinished(State);
        }

        /// <summary>Runs a coroutine on the Fsm's owner.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (Fsm == null || Fsm.Owner == null) throw new InvalidOperationException("The action's Fsm has no owner to run a coroutine on");
            return Fsm.Owner.StartCoroutine(routine);
        }
    }
}
