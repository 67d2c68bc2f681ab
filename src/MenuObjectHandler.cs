/*
 * Menu object that, for thumbnails, runs hit and cancel callbacks during setup, based on
 * sync-client and progress-circle state. Button types get no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuObjectHandler : ObjectHandler {

	public enum ObjectType
	{
		Thumbnail,
		UpButton,
		UnderButton
	}

	[SerializeField]
	private MeshRenderer Thumbnail;

	[SerializeField]
	private Text ButtonName;

	public ObjectType Type = ObjectType.Thumbnail;

	public void SetupAction( ObjectType type, System.Action hitRayCallback, System.Action cancelCallback, System.Action cancelButtonCallback ){
		// Switches on the passed type, not the Type field. The callbacks run immediately and are
		// not stored.
		switch( type ){
		case MenuObjectHandler.ObjectType.Thumbnail:
			PrepareHitThumbnail(hitRayCallback, cancelButtonCallback);
			PrepareCancelThumbnail(cancelCallback);
			break;
		case MenuObjectHandler.ObjectType.UpButton:
			break;
		case MenuObjectHandler.ObjectType.UnderButton:
			break;
		}
	}

	private void PrepareHitThumbnail( System.Action HitRayCallback, System.Action CancelButtonCallback )
	{
		// With a valid sync client, the hit callback runs and the cancel button callback is
		// skipped.
		if( MenuContext.Instance.IsSyncClientValid ){
			HitRayCallback();
			return;
		}
		if( !IsStay ){
			ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
			// The hit callback fires only when no progress circle is running and the main menu has
			// handlers. The cancel button callback below runs either way while IsStay is false.
			if( !progressCircle.isRunning ){
				List<ObjectHandler> handlers = CollisionManager.Instance.MenuCollision.MainMenuHandlerList;
				if( handlers != null && handlers.Count > 0 ){
					HitRayCallback();
				}
			}
			CancelButtonCallback();
		}
	}

	private void PrepareCancelThumbnail(System.Action callback)
	{
		if( MenuContext.Instance.IsSyncClientValid ){
			callback();
			return;
		}

		callback();
	}

}
