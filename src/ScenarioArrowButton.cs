/*
 * Makes a left or right arrow button in the menu face the main camera and turn its selection into
 * a call on the menu's progress circle. Each input mode attaches its own callbacks: solo-lens mode
 * selects on a plain click, two-lens mode selects when a gaze progress fill completes, and the
 * GearVR touch path wires both. Gazing grays the button and starts the fill, and cancelling
 * restores it and stops the fill. The Type field decides whether each callback goes to the forward
 * or the backward arrow action.
 */
using UnityEngine;

public class ScenarioArrowButton : ObjectHandler
{
    public enum ScenarioArrowButtonType
    {
        RIGHT , 
        LEFT ,
    }
    /// <summary>
    /// Each handler reads this to choose the right or left callbacks, so it must be set before
    /// Start runs.
    /// </summary>
    public ScenarioArrowButtonType Type;
    /// <summary>
    /// Only this class writes it. It becomes true when a selection completes, and only Start and
    /// OnDestroy set it back to false.
    /// </summary>
    public bool IsArrowSelected { get; private set; }

    void Start(){
        var mainCamera = MenuContext.Instance.MainCamera.gameObject;
        // LookAt points the forward axis at the camera, and the 180 degree turn after it points
        // that axis away from the camera.
        this.transform.LookAt (mainCamera.transform);
        IsArrowSelected = false;
        this.GetComponent<MeshCollider> ().enabled = true;
        this.transform.Rotate (0f, 180f, 0f);
        // Keeps the yaw and roll but sets pitch to zero, so the arrow stays upright even when the
        // camera is above or below it.
        this.transform.rotation = Quaternion.Euler(new Vector3(0, this.transform.rotation.eulerAngles.y, this.transform.eulerAngles.z));

        ToggleButtonHandler ();

        this.SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Other, 0, true);
    }

    public override void SingleLensHandler ()
    {
        // Clears any gaze hit left from two-lens mode, so in solo mode only a direct click
        // selects.
        if (this.HitCallback != null) {
            this.HitCallback = null;
        }

        if (this.Type == ScenarioArrowButtonType.RIGHT) {
            OnPointerClickCallback = OnSelectedRightButton;
        }
        if (this.Type == ScenarioArrowButtonType.LEFT ) {
            OnPointerClickCallback = OnSelectedLeftButton;
        }

        CancelCallback = HitCancel;
    }

    public override void TwoLensHandler ()
    {
        // Removes the click path so that in two-lens mode a selection can only come from a
        // completed gaze progress.
        if (this.OnPointerClickCallback != null) {
            this.OnPointerClickCallback = null;
        }

        if (this.Type == ScenarioArrowButtonType.RIGHT) {
            HitCallback = HitRightButton;
        }
        if (this.Type == ScenarioArrowButtonType.LEFT ) {
            HitCallback = HitLeftButton;
        }

        this.CancelCallback = HitCancel;
    }

    public override void GearVRTouchHandler ()
    {
        // Leaves the click callback as it is and attaches both the gaze-progress hit and a direct
        // touch, so either one can select.
        if (this.Type == ScenarioArrowButtonType.RIGHT) {
            HitCallback = HitRightButton;
            OnGearVRTouchCallback = OnSelectedRightButton;
        }
        if (this.Type == ScenarioArrowButtonType.LEFT ) {
            HitCallback = HitLeftButton;
            OnGearVRTouchCallback = OnSelectedLeftButton;
        }
        CancelCallback = HitCancel;
    }

    public void OnSelectedRightButton()
    {
        IsArrowSelected = true;
        var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu> ();
        progressCircle.RightArrowButtonSelected ();
    }

    public void OnSelectedLeftButton()
    {
        IsArrowSelected = true;
        var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu> ();
        progressCircle.LeftArrowButtonSelected ();
    }

	void HitRightButton(){
        this.ButtonGrayedOut<MeshRenderer>(true);
		var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.SetNextHitType(Constants.HitButtonType.ForwardButton);
        // The progress circle is given OnSelectedRightButton as its completion, so a gaze that
        // holds until the fill ends runs the same code as a click.
        progressCircle.StartProgress(this.gameObject, OnSelectedRightButton);
	}

	void HitLeftButton(){
        this.ButtonGrayedOut<MeshRenderer>(true);
		var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progressCircle.SetNextHitType(Constants.HitButtonType.BackwardButton);
        progressCircle.StartProgress(this.gameObject, OnSelectedLeftButton);
	}

	void HitCancel(){
        // Undoes the gray-out from the hit handlers and stops any fill in progress.
        this.ButtonGrayedOut<MeshRenderer>(false);
		var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
		progressCircle.StopProgress ();
	}

    public void OnDestroy()
    {
        IsArrowSelected = false;
        HitCallback = null;
        CancelCallback = null;
    }
}
