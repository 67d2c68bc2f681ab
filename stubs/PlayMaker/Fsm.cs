// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm (states of actions, event transitions), FsmState, and the PlayMakerFSM component that runs one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

        internal FsmState(string name, FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
        }

        public string Name { get; private set; }
        public FsmStateAction[] Actions { get; private set; }
    }

    /// <summary>
    /// A state machine: states holding actions, and transitions taken when an event is sent in a state.
    /// An event sent while a state is being entered takes effect once the action that sent it returns;
    /// the state's remaining actions are not entered.
    /// </summary>
    public class Fsm
    {
        readonly Dictionary<string, FsmState> m_States = new Dictionary<string, FsmState>();
        readonly Dictionary<string, string> m_GlobalTransitions = new Dictionary<string, string>();
        bool m_Entering;
        FsmState m_Next;

        public Fsm(string name = "FSM") { Name = name; }

        public string Name { get; private set; }
        /// <summary>The component that runs this Fsm (its coroutines run there).</summary>
        public MonoBehaviour Owner { get; set; }
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState == null ? null : ActiveState.Name; } }
        public bool Started { get; private set; }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState(name, actions ?? new FsmStateAction[0]);
            foreach (var a in state.Actions)
            {
                a.Fsm = this;
                a.State = state;
            }
            m_States[name] = state;
            if (StartState == null) StartState = name;
            return state;
        }

        /// <summary>In state from, the event eventName goes to state to.</summary>
        public void AddTransition(string from, string eventName, string to)
        {
            GetState(from).Transitions[eventName] = to;
            FsmEvent.GetFsmEvent(eventName);
        }

        /// <summary>From any state, the event eventName goes to state to.</summary>
        public void AddGlobalTransition(string eventName, string to)
        {
            m_GlobalTransitions[eventName] = to;
            FsmEvent.GetFsmEvent(eventName);
        }

        /// <summary>Enters the start state.</summary>
        public void Start()
        {
            if (Started) return;
            Started = true;
            Switch(GetState(StartState));
        }

        /// <summary>Calls OnUpdate on the active state's unfinished actions.</summary>
        public void Update()
        {
            var state = ActiveState;
            if (state == null) return;
            foreach (var a in state.Actions)
            {
                if (ActiveState != state) return;
                if (!a.Finished) a.OnUpdate();
            }
        }

        /// <summary>Sends an event to the active state; with no transition for it (or a null event) nothing happens.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || ActiveState == null) return;
            string to;
            if (!ActiveState.Transitions.TryGetValue(fsmEvent.Name, out to) && !m_GlobalTransitions.TryGetValue(fsmEvent.Name, out to)) return;
            var target = GetState(to);
            if (m_Entering) m_Next = target;
            else Switch(target);
        }

        public void Event(string eventName)
        {
            Event(FsmEvent.GetFsmEvent(eventName));
        }

        internal void ActionFinished(FsmState state)
        {
            if (state != ActiveState) return;
            foreach (var a in state.Actions) if (!a.Finished) return;
            Event(FsmEvent.Finished);
        }

        FsmState GetState(string name)
        {
            FsmState s;
            if (name == null || !m_States.TryGetValue(name, out s)) throw new ArgumentException("Fsm " + Name + " has no state " + name);
            return s;
        }

        void Switch(FsmState target)
        {
            while (target != null)
            {
                if (ActiveState != null) foreach (var a in ActiveState.Actions) a.OnExit();
                ActiveState = target;
                m_Next = null;
                m_Entering = true;
                try
                {
                    foreach (var a in target.Actions) a.Finished = false;
                    foreach (var a in target.Actions)
                    {
                        a.OnEnter();
                        if (m_Next != null) break;
                    }
                }
                finally
                {
                    m_Entering = false;
                }
                target = m_Next;
                if (target == null)
                {
                    // A state whose actions all finished while entering (or that has none) sends FINISHED.
                    bool done = true;
                    foreach (var a in ActiveState.Actions) if (!a.Finished) done = false;
                    string to;
                    if (done && (ActiveState.Transitions.TryGetValue(FsmEvent.FinishedName, out to) || m_GlobalTransitions.TryGetValue(FsmEvent.FinishedName, out to)))
                        target = GetState(to);
                }
            }
        }
    }
}
