/*
 * A progress-circle action whose OnAction runs the ShowDialog hook and then stops the progress
 * circle. Both ShowDialog and OnUpdate are empty here, so completing the circle only stops it.
 */
using UnityEngine;
using UnityEngine.Networking;
using VELDAZA.Dialog;

public class DownloadHitAction : ProgressActionState
{
    public DownloadHitAction(MonoBehaviour behaviour) : base(behaviour)
    {
    }

    public override void OnUpdate()
    {
    }

    private bool IsScenarioDownloaded()
    {
        return true; 
    }
    
    protected override void ShowDialog()
    {
    }

    public override void OnAction()
    {
        ShowDialog();
        StopProgress();
    }    
}
