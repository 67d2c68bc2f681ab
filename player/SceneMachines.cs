// The PlayMaker state machines that scenes hold (scene data, in its plainest form): each is a PlayMakerFSM
// whose states, actions, events and transitions are those the scene sets; Program.Content puts it in its scene.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// The 3D menu's view-log upload: once online, each stored LogVer2 row is sent (GET trackings/) and then
/// deleted, until none is left; offline, a failed send or a failed delete ends it.
/// </summary>
public class TrackingUploadFsm : PlayMakerFSM
{
    void Awake()
    {
        var db = FindObjectOfType<EasySQLiteManager>();
        var fsm = new Fsm("TrackingUpload");
        fsm.AddState("CheckReachability", new CheckReachability { reachableEvent = E("REACHABLE"), notReachableEvent = E("NOT_REACHABLE") });
        fsm.AddState("ExistsTrackingData", new ExistsTrackingData { dynamicDB = db, dataExistsEvent = E("DATA_EXISTS"), noDataExistsEvent = E("NO_DATA") });
        fsm.AddState("SendTrackingData", new SendTrackingData { dynamicDB = db, successEvent = E("SUCCESS"), failureEvent = E("FAILURE") });
        fsm.AddState("DeleteTrackingData", new DeleteTrackingData { dynamicDB = db, successEvent = E("SUCCESS"), failureEvent = E("FAILURE") });
        fsm.AddState("Done");
        fsm.AddTransition("CheckReachability", "REACHABLE", "ExistsTrackingData");
        fsm.AddTransition("CheckReachability", "NOT_REACHABLE", "Done");
        fsm.AddTransition("ExistsTrackingData", "DATA_EXISTS", "SendTrackingData");
        fsm.AddTransition("ExistsTrackingData", "NO_DATA", "Done");
        fsm.AddTransition("SendTrackingData", "SUCCESS", "DeleteTrackingData");
        fsm.AddTransition("SendTrackingData", "FAILURE", "Done");
        fsm.AddTransition("DeleteTrackingData", "SUCCESS", "ExistsTrackingData");
        fsm.AddTransition("DeleteTrackingData", "FAILURE", "Done");
        Fsm = fsm;
    }

    static FsmEvent E(string name)
    {
        return FsmEvent.GetFsmEvent(name);
    }
}
