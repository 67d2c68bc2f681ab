/*
 * A progress-circle action whose OnUpdate and OnAction overrides both do nothing.
 */
using UnityEngine;
using VELDAZA.Dialog;
using UnityEngine.Networking;

public class StreamingHitAction : ProgressActionState
{
    public StreamingHitAction(MonoBehaviour behaviour) : base(behaviour)
    {
    }

    public override void OnUpdate()
    {
    }

    public override void OnAction()
    {
    }      
}
