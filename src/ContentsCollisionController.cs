/*
 * Collision controller for content playback. Each ray hit first goes through first-hit tracking,
 * and ContentButton and Lower handlers then go into their own lists, which keep at most the two
 * latest hits. A change between two distinct handlers fires Hit or Cancel through the matching
 * callback. CancelAll cancels everything recorded and resets the ray and focus flags, while
 * touches only store the touched handler's name in TapInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ContentsCollisionController : CollisionControllerBase {

	public List<ObjectHandler> VRButtonHandlerList;
	public List<ObjectHandler> LowerHandlerList;
	public List<ObjectHandler> OtherHandler;

	public ContentsCollisionController( ){
		IsRay = false;
		IsFirst = true;
		m_IsFocusPlane = false;
		VRButtonHandlerList = new List<ObjectHandler> ();
		LowerHandlerList = new List<ObjectHandler> ();
		FirstHandlerList = new List<ObjectHandler> ();
	}

	private string m_TapInfo = string.Empty;
	public string TapInfo {
		get {
			return m_TapInfo;
		}
	}

	public override void EntryhitCollision(ObjectHandler hitHandler){
		IsRay = true;

		// Every hit goes through first-hit tracking, including collision types that the switch
		// below ignores.
		SetFirstHandler (hitHandler);
	
//VRボタンと、Lower部分が発火するオブジェクトcollisionをセットで発火してFocusonlyを発火させる
		switch (hitHandler.m_CollisionType) {
			case Constants.CollisionType.ContentButton:{
				VRButtonHandlerList.Add ( hitHandler );
				AddHit (hitHandler , VRButtonHandlerList , VRButtonHitToHit );
				break;
				}
			case Constants.CollisionType.Lower:{
				m_IsFocusPlane = true;
				LowerHandlerList.Add (  hitHandler );
				AddHit (hitHandler , LowerHandlerList , LowerHitToHit );
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the last two first hits and ends tracking as soon as they differ in category. Plane,
	/// Plane, Plane stays tracked as [Plane, Plane], but Plane followed by Button clears the list
	/// and sets IsFirst false.
	/// </summary>
	protected override void SetFirstHandler (ObjectHandler hitHandler)
	{
		if (IsFirst == true) {
			FirstHandlerList.Add (hitHandler);
			if (GetListCount<ObjectHandler> (FirstHandlerList) >= 3) {
				RemoveAtForList<ObjectHandler> (FirstHandlerList);
			}
			if (GetListCount<ObjectHandler> (FirstHandlerList) >= 2) {
				if (FirstHandlerList [0].triggerCategory != FirstHandlerList [1].triggerCategory) {
					IsFirst = false;
					FirstHandlerList.Clear ();
				}
			}
		}
	}
	/// <summary>
	/// Expects the handler to be appended to list already. With one entry that entry is hit
	/// directly, [A, B] runs the callback, and a third entry C drops A, leaving [B, C] for the
	/// callback.
	/// </summary>
	protected override void AddHit(ObjectHandler handler , List<ObjectHandler> list , System.Action hitToThitCallback ){
		if (GetListCount<ObjectHandler> (list) >= 3) {
			RemoveAtForList<ObjectHandler> (list);
		}
		if (IsContainCount<ObjectHandler> (list, 1)) {
			NoRayToHit(list [ 0 ]);
		}
		if (GetListCount<ObjectHandler>(list) >= 2) {
			hitToThitCallback.Invoke ();
		}
	}

	public override void CancelAll()
	{
		IsRay = false;
		CancelList (VRButtonHandlerList);
		CancelList (LowerHandlerList);
		m_IsFocusPlane = false;
		FirstHandlerCancel ();
	}

	//エントリされたハンドラー
	private void VRButtonHitToHit()
	{
		// Fires Hit on the older of the two entries, and only when the two consecutive hits came
		// from different handlers.
		if (VRButtonHandlerList [0] != VRButtonHandlerList [1]) {
			VRButtonHandlerList [0].Hit ();
		}
	}

	private void LowerHitToHit()
	{
		if (LowerHandlerList [0] != LowerHandlerList [1]) {
			PlaneToButton ();
		}
	}

	//Plane→Button移行が安定してHIT
	private void PlaneToButton()
	{
		// Moving from a Plane to a Button hits the button; moving from a Button back to a Plane
		// cancels the button.
		if (LowerHandlerList [0].triggerCategory == Constants.TriggerCategory.Plane && 
			LowerHandlerList [1].triggerCategory == Constants.TriggerCategory.Button) {
			LowerHandlerList [1].Hit ();
		}
		if (LowerHandlerList [1].triggerCategory == Constants.TriggerCategory.Plane && 
			LowerHandlerList [0].triggerCategory == Constants.TriggerCategory.Button) {
			LowerHandlerList [0].Cancel ();
		}
	}

	public override void EntryOnTouchCollision(ObjectHandler touchHandler)
	{
		m_TapInfo = touchHandler.Name;
	}

}
