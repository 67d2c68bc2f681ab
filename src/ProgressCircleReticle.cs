/*
 * Pointer on the Gvr base class that reacts to no pointer events. Every enter, hover, exit and
 * click handler is empty, it reports a maximum pointer distance of 0 and fixed enter and exit
 * radii of 1, and Start only defers to the base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ProgressCircleReticle : GvrBasePointer
{
    public override float MaxPointerDistance
    {
        get
        {
            return 0;
        }
    }

    public override void OnPointerEnter(RaycastResult raycastResult, bool isInteractive)
    {
    }

    public override void OnPointerHover(RaycastResult raycastResult, bool isInteractive)
    {
    }

    public override void OnPointerExit(GameObject previousObject)
    {
    }

    public override void OnPointerClickDown()
    {
    }

    public override void OnPointerClickUp()
    {
    }

    public override void GetPointerRadius(out float enterRadius, out float exitRadius)
    {
        enterRadius = 1;
        exitRadius = 1;
    }

    protected override void Start()
    {
        base.Start();
    }

    public void UpdateDiameters()
    {
    }
}
