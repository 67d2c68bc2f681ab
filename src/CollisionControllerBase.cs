/*
 * Shared base for collision controllers that record ObjectHandler hits in short lists and track
 * whether a run of first hits stays in one trigger category. Subclasses add to FirstHandlerList
 * through SetFirstHandler and to per-type lists through AddHit. CancelList and FirstHandlerCancel
 * undo that state, and ResetFirstHandler turns first-hit tracking back on.
 */
using System.Collections.Generic;
using UnityEngine;


public abstract class CollisionControllerBase {

	[SerializeField]
	protected  List<ObjectHandler> FirstHandlerList;

	public bool IsRay { get ; protected set ; }
	public bool IsFirst { get ; protected set ; }
	public bool m_IsFocusPlane { get ; protected set; }

	public abstract void EntryhitCollision(ObjectHandler hitHandler);

	public abstract void EntryOnTouchCollision(ObjectHandler touchHandler);

	/// <summary>
	/// Drops the oldest entry at index 0; every caller here invokes it only on a list holding at
	/// least one item.
	/// </summary>
	public void RemoveAtForList<T>(List<T> list){
		list.RemoveAt (0);
	}

	protected abstract void SetFirstHandler ( ObjectHandler hitHandler );

	protected abstract void AddHit(ObjectHandler handler , List<ObjectHandler> list , System.Action hitToThitCallback );

	public abstract void CancelAll ();

	protected void NoRayToHit( ObjectHandler handler ){
		handler.Hit ();
	}

	/// <summary>
	/// A null list counts as 0, so IsContainCount(null, 0) is true.
	/// </summary>
	protected int GetListCount<T>( List<T> list ){
		if (list != null) {
			return list.Count;
		}
		return 0;
	}

	protected bool IsContainCount<T> ( List<T> list ,int target ){
		if (target == GetListCount<T> (list)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cancels from the front until the list is empty, so each handler gets Cancel once, oldest
	/// first.
	/// </summary>
	protected void CancelList(List<ObjectHandler> list){
		while (list.Count > 0) {
			list [0].Cancel ();
			RemoveAtForList<ObjectHandler> (list);
		}
	}

	protected void FirstHandlerCancel()
	{
		if (IsFirst == true) {
			FirstHandlerList.Clear ();
			IsFirst = false;
		}
	}

	public bool IsFocusPlaneFirst()
	{
		// True only while first-hit tracking is still on and its oldest recorded hit is a Plane.
		if(IsFirst==true && 
		   (FirstHandlerList.Count >= 1 && FirstHandlerList[0].triggerCategory == Constants.TriggerCategory.Plane) ) {
			return true;
		}
		return false;
	}

	public void ResetFirstHandler()
	{
		IsFirst = true;
		m_IsFocusPlane = false;
	}
}
