/*
 * Turns a target object about its vertical axis in response to horizontal drags. The constructor
 * zeroes the angles, turns off the gyro and subscribes OnUpdate to another GameObject's update
 * stream, so the drag handling runs each frame that object updates. The angle is measured from
 * where the drag began, not from the previous frame.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using GodTouches;

public partial class TouchToRotate {
	public GameObject TouchToRotateGO;
	/// <summary>
	/// xAngle goes into the Euler Y slot and yAngle into the X slot in every rotation written here.
	/// </summary>
	float xAngle;
	float yAngle;

	float dragStartXAngle;
	float dragStartYAngle;

	Vector3 firstpoint;
	Vector3 secondpoint;
	
	public TouchToRotate(GameObject UpdateOwner,GameObject RotateTarget)
	{
		xAngle = 0.0f;
		yAngle = 0.0f;
		SlideEnabled = true;
		TouchToRotateGO = RotateTarget;
		TouchToRotateGO.transform.rotation = Quaternion.Euler (yAngle, xAngle, 0);
		Input.gyro.enabled = false;
		UpdateOwner.UpdateAsObservable().Subscribe(_=>{
			OnUpdate();
		});
	}

	public bool SlideEnabled
	{
		get;
		set;
	}

	public Vector3 GetRotateAngle 
	{
		get {
			if (TouchToRotateGO == null) {
				return Vector3.zero;
			}
			return TouchToRotateGO.transform.eulerAngles;
		}
	}
	
	public void SetAngle(float angle)
	{
		this.xAngle = angle;
		TouchToRotateGO.transform.rotation = Quaternion.Euler(yAngle, angle, 0);
	}
	
	public void ResetYAngle(float angle)
	{
		this.xAngle = angle;
		TouchToRotateGO.transform.rotation = Quaternion.Euler(0, angle, 0);
	}
	
	public void ResetAngle()
	{
		this.xAngle = 0.0f;
		TouchToRotateGO.transform.rotation = Quaternion.identity;
	}

	public void OnUpdate()
	{
		if (!SlideEnabled) 
			return;
		
		GodPhase godPhase = GodTouch.GetPhase();
		
		if (godPhase == GodPhase.Began) {
			firstpoint = GodTouch.GetPosition();
			dragStartXAngle = xAngle;
			dragStartYAngle = yAngle;
		}
		
		
		// New angle = start angle + horizontal drag × 180 / Screen.width. On a screen 1080 pixels
		// wide, a 540-pixel drag to the right adds 90 degrees, and a full-width drag adds 180.
		if (godPhase == GodPhase.Moved) {
			secondpoint = GodTouch.GetPosition();
			//Mainの回転(x軸)
			xAngle = dragStartXAngle + (secondpoint.x - firstpoint.x) * 180.0f / Screen.width;

			//ドラッグで回転
			TouchToRotateGO.transform.rotation = Quaternion.Euler(yAngle, xAngle, 0);
		}
	}
}
