// Stand-in for PlayMaker: the PlayMakerFSM component, which starts its Fsm and updates it each frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm m_Fsm;

    /// <summary>The Fsm this component runs; setting it makes this component its owner.</summary>
    public Fsm Fsm
    {
        get { return m_Fsm; }
        set
        {
            m_Fsm = value;
            if (m_Fsm != null) m_Fsm.Owner = this;
        }
    }

    void Start()
    {
        if (m_Fsm != null) m_Fsm.Start();
    }

    void Update()
    {
        if (m_Fsm != null)
        {
            if (!m_Fsm.Started) m_Fsm.Start();
            m_Fsm.Update();
        }
    }
}
