// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmEvent, FsmInt and FsmVariables (the global variables).
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    /// <summary>A named event. Events are shared by name across all Fsms.</summary>
    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> s_Events = new Dictionary<string, FsmEvent>();

        public const string FinishedName = "FINISHED";

        public FsmEvent(string name)
        {
            Name = name;
            if (name != null && !s_Events.ContainsKey(name)) s_Events[name] = this;
        }

        public string Name { get; private set; }

        /// <summary>The event with that name, or null.</summary>
        public static FsmEvent FindEvent(string name)
        {
            FsmEvent e;
            return name != null && s_Events.TryGetValue(name, out e) ? e : null;
        }

        /// <summary>The event with that name, made when it does not exist yet.</summary>
        public static FsmEvent GetFsmEvent(string name)
        {
            return FindEvent(name) ?? new FsmEvent(name);
        }

        public static FsmEvent Finished { get { return GetFsmEvent(FinishedName); } }

        public override string ToString() { return Name; }
    }

    public class FsmInt
    {
        public FsmInt(string name) { Name = name; }
        public string Name { get; private set; }
        public int Value { get; set; }
    }

    public class FsmVariables
    {
        static FsmVariables s_Global = new FsmVariables();

        readonly Dictionary<string, FsmInt> m_Ints = new Dictionary<string, FsmInt>();

        /// <summary>The variables every Fsm shares.</summary>
        public static FsmVariables GlobalVariables { get { return s_Global; } }

        /// <summary>The int variable with that name, made (value 0) on first use.</summary>
        public FsmInt GetFsmInt(string name)
        {
            FsmInt v;
            if (!m_Ints.TryGetValue(name, out v))
            {
                v = new FsmInt(name);
                m_Ints[name] = v;
            }
            return v;
        }
    }
}
