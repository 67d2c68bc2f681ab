/*
 * Syncs view rotation and a vertical scroll value from server to clients, with hand-written UNET
 * sync-var serialization. On the server, each FixedUpdate builds a rotation, writes it through the
 * Network* setter and forces all dirty bits. Clients then ease their camera toward the received
 * rotation and push the scroll value into an open scroll dialog. The setters, OnSerialize and
 * OnDeserialize must agree on bit 1 for rotation and bit 2 for scroll, handled in that order.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using VELDAZA.Dialog;

[NetworkSettings(channel=1,sendInterval=0.032f)]
public partial class MotionSync : NetworkBehaviour
{
	[SyncVar] public float SyncScroolValueVertical = 0;
	[SyncVar] public Vector3 syncRotation;

	private GameObject TouchToRotate;
	private GameObject camera;
	public float turningRate;
	void Start()
	{
		TouchToRotate = GameObject.Find ("TouchToRotate");
		// Start needs a "TouchToRotate" object with a "MainCamera" child; both are cached for
		// FixedUpdate and Update.
		camera = GameObject.Find (TouchToRotate.name + "/MainCamera");
		MenuContext.Instance.m_MotionSync = this;

	}

	void FixedUpdate()
	{	
		if(isServer)
		{
			Vector3 vec3SyncRotation = Vector3.zero;
			// Lens type Two uses the GVR head rotation plus the touch yaw; any other lens uses the
			// gyro orientation plus the touch yaw.
			if(MenuContext.Instance.GetLensType == Constants.LensType.Two){
				var head = GvrVRHelpers.GetHeadRotation();
				vec3SyncRotation = head.eulerAngles;
				vec3SyncRotation.y += TouchToRotate.transform.rotation.eulerAngles.y;
			}else{
				Quaternion originalRot = camera.GetComponent<GyroCameraController>().GyroOrientaiton;												
				vec3SyncRotation = originalRot.eulerAngles;						
				vec3SyncRotation.y += TouchToRotate.transform.rotation.eulerAngles.y ;
			}
			// Setting every bit dirty makes OnSerialize send both rotation and scroll on each send
			// interval, even when neither has changed.
			SetDirtyBit(0xFFFFFFFF);	
			if(MenuContext.Instance.IsSyncRotation)
				NetworksyncRotation = vec3SyncRotation;
			else
			{
				// With rotation sync off, clients receive a zero rotation and ease toward
				// identity.
				NetworksyncRotation = Vector3.zero;
			}

			if (MenuContext.Instance.IsSyncServerValid) {
				bool isSingleLensType = (MenuContext.Instance.GetLensType == Constants.LensType.Single);
				MenuContext.Instance.m_ObjectSync.CallRpcLensType (isSingleLensType);
			}
		}
	}	

	public void SetServerScroll(Vector2 scrollvalue)
	{
		if(isServer)
		{
			NetworkSyncScroolValueVertical = scrollvalue.y;
		}
	}


	void Update()
	{
		if(isClient)
		{
            // Lerping by turningRate * deltaTime smooths the jumps between 0.032 s updates; for
            // example, turningRate 10 at 60 fps moves about a sixth of the way each frame.
            camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, Quaternion.Euler(syncRotation), turningRate * Time.deltaTime);
            if (DialogController.Instance.CurrentDialogName == "OKScrollViewDialog(Clone)")
            {
                DialogBase dialog = DialogController.Instance.CurrentDialog;
                dialog.SetScrollValueY(SyncScroolValueVertical);
            }
		}
    }

	void UNetVersion()
	{

	}

	public Vector3 NetworksyncRotation{get{ return syncRotation;}set{SetSyncVar(value, ref syncRotation, 1);}}
	public float NetworkSyncScroolValueVertical {get{ return SyncScroolValueVertical;}set{SetSyncVar(value, ref SyncScroolValueVertical, 2);}}

	public override int GetNetworkChannel ()
	{
		return 1;
	}

	public override float GetNetworkSendInterval ()
	{
		return 0.032f;
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.Write(syncRotation);
			writer.Write(SyncScroolValueVertical);
			return true;
		}
		// On the delta path the dirty mask is written once, ahead of the first changed value. If
		// nothing is dirty, the mask is still written and false is returned.
		bool wroteSyncVar = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(syncRotation);
		}
		if ((base.syncVarDirtyBits & 2) != 0)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(SyncScroolValueVertical);
		}

		if (!wroteSyncVar)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return wroteSyncVar;
	}
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			syncRotation = reader.ReadVector3();
			SyncScroolValueVertical = reader.ReadSingle();
			return;
		}
		// Reads the mask written by OnSerialize, then the values in the same rotation-then-scroll
		// order.
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			syncRotation = reader.ReadVector3();
		}
		if ((dirtyBits & 2) != 0)
		{
			SyncScroolValueVertical = reader.ReadSingle();
		}
	}
}
