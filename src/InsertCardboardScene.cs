/*
 * Scene entry for the cardboard screen. Init fills the screen's texts and, after one frame, starts
 * a fade-in from black over FadeInTime. It passes OnActive to the transition, and when OnActive
 * runs it activates the InsertCardboard object one frame later. Terminate unloads unused assets
 * and forces a garbage collection.
 */
using System.Collections;
using UnityEngine;

public class InsertCardboardScene : SceneBase
{
    public InsertCardboard insertCardboard;

    public override void Init(object args)
    {
        insertCardboard.Initialize();
        StartCoroutine(InitializeLoadAsync());
    }

    private IEnumerator InitializeLoadAsync()
    {
        yield return null;
        var fadeArgs = new FadeTransiton.Args(Color.black, 0.0f, Constants.AppConstants.FadeInTime);
        TransitionViewer.Instance.Show("FadeTransition",
            fadeArgs, OnActive, null);
    }

    private IEnumerator OnActive()
    {
        yield return null;
        insertCardboard.gameObject.SetActive(true);
    }

    public override void Terminate ()
	{
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

}
