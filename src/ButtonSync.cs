/*
 * Relays button, tap and click events from server to clients by object name. Start hands this
 * instance to components on the MenuController and Sphere objects and keeps the
 * MainCameraCollision. Each Call method runs only on an active server: it writes an Rpc message
 * carrying this object's network id and the arguments, then sends it. On clients, the static
 * Invoke method registered in the static constructor under the same id reads the arguments back in
 * order and calls the matching Rpc method, which finds the named object and acts on it.
 */
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

/// <summary>
/// The send interval here matches the value GetNetworkSendInterval returns.
/// </summary>
[NetworkSettings(sendInterval=0.032f)] //32ms
public class ButtonSync : NetworkBehaviour
{
	/// <summary>
	/// Holds the child last targeted by RpcSendMessage; it is cleared when that call carries no
	/// message.
	/// </summary>
	public GameObject obj;
	MainCameraCollision colligion;

	void Start( )
	{
		GameObject.Find( "MenuController" ).GetComponent<MainCameraCollision>().buttonSync = this;
		GameObject.Find( "MenuController" ).GetComponent<ProgressCircleforMenu>().buttonSync = this;
		GameObject.Find( "Sphere" ).GetComponent<GetGazeInput>().buttonSync = this;
		// Kept so message and select RPCs are dropped while that component is missing or disabled.
		colligion = GameObject.Find("MenuController").GetComponent<MainCameraCollision>();
	}
	
	[ClientRpc]
	public void RpcSendMessage( string objName, string parentObjName, string message )
	{
		if( colligion == null ) return;
		if( colligion.enabled == false ) return;

		if( ReferenceEquals( objName, null ) ) return;
		if( ReferenceEquals( parentObjName, null ) ) return;

		// GameObject.Find returns only active objects, so an inactive parent drops the message.
		var parent = GameObject.Find( parentObjName );
		if( parent == null ) return;

		// A parent without a child of that name ignores the message.
		var child = parent.transform.Find( objName );
		if( child == null ) return;
		obj = child.gameObject;

		// obj is assigned before this check, so a null message still runs the lookup but leaves
		// obj null.
		if( ReferenceEquals( message, null ) )
		{
			obj = null;
		}
		else
		{
			// SendMessage calls the method of that name on every component of the child.
			obj.SendMessage( message );
		}
    }

	[ClientRpc]
	public void RpcSelectButton( )
	{
		if( colligion == null ) return;
		if( colligion.enabled == false ) return;
	}

	/// <summary>
	/// The TapBehaviour of the named object; null when GameObject.Find finds no object of that name
	/// (missing or inactive), so the tap is ignored.
	/// </summary>
	TapBehaviour FindTap( string objName )
	{
		var target = GameObject.Find( objName );
		return target == null ? null : target.GetComponent( typeof( TapBehaviour ) ) as TapBehaviour;
	}

	[ClientRpc]
    public void RpcTapDown( string objName )
	{
		if( ReferenceEquals( objName, null ) ) return;

		var tap = FindTap( objName );
		// Tap handlers take the hit by reference; a default RaycastHit is passed because the event
		// arrives by name, with no raycast.
		RaycastHit hit = new RaycastHit();

		if( tap != null ) tap.TapDown( ref hit );
	}

	[ClientRpc]
    public void RpcTapUp( string objName )
	{
		if( ReferenceEquals( objName, null ) ) return;

		var tap = FindTap( objName );
		RaycastHit hit = new RaycastHit();

		if( tap != null ) tap.TapUp( ref hit );
	}

	[ClientRpc]
    public void RpcClick( string objName )
	{
		if( ReferenceEquals( objName, null ) ) return;

		var tap = FindTap( objName );

		if( tap != null ) tap.Click();
	}

	#region UNet Internal

	private void UNetVersion()
    {
    }

	/// <summary>
	/// Reads the three strings in the order CallRpcSendMessage writes them: object name, parent
	/// name, message.
	/// </summary>
	protected static void InvokeRpcRpcSendMessage(NetworkBehaviour obj, NetworkReader reader)
    {
        // Invoke methods reject calls when no client is active and log an error instead.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSendMessage called on server.");
            return;
        }
        ((ButtonSync)obj).RpcSendMessage(reader.ReadString(), reader.ReadString(), reader.ReadString());
    }

    protected static void InvokeRpcRpcSelectButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSelectButton called on server.");
            return;
        }
        ((ButtonSync)obj).RpcSelectButton();
    }

    protected static void InvokeRpcRpcTapDown(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTapDown called on server.");
            return;
        }
        ((ButtonSync)obj).RpcTapDown(reader.ReadString());
    }

    protected static void InvokeRpcRpcTapUp(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcTapUp called on server.");
            return;
        }
        ((ButtonSync)obj).RpcTapUp(reader.ReadString());
    }

    protected static void InvokeRpcRpcClick(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcClick called on server.");
            return;
        }
        ((ButtonSync)obj).RpcClick(reader.ReadString());
    }

    public void CallRpcSendMessage(string objName, string parentObjName, string message)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSendMessage called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        // Header: a zero short and the Rpc message type, then the packed RPC id that clients use
        // to pick the registered Invoke delegate, then this object's network id.
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSendMessage);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(objName);
        writer.Write(parentObjName);
        writer.Write(message);
        // Sent on channel 0.
        SendRPCInternal(writer, 0, "RpcSendMessage");
    }

    public void CallRpcSelectButton()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSelectButton called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        // Same header as the other Call methods, with nothing after the network id.
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSelectButton);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcSelectButton");
    }

    public void CallRpcTapDown(string objName)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTapDown called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcTapDown);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(objName);
        SendRPCInternal(writer, 0, "RpcTapDown");
    }

    public void CallRpcTapUp(string objName)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcTapUp called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcTapUp);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(objName);
        SendRPCInternal(writer, 0, "RpcTapUp");
    }

    public void CallRpcClick(string objName)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClick called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcClick);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(objName);
        SendRPCInternal(writer, 0, "RpcClick");
    }

    public override float GetNetworkSendInterval() {
        return 0.032f;
    }

    /// <summary>
    /// Runs once before the type is first used and maps each RPC id to its Invoke method so that
    /// incoming Rpc messages reach the right handler. The Call methods read the same static fields,
    /// so sent and registered ids always match.
    /// </summary>
    static ButtonSync() {
        kRpcRpcSendMessage = 1761736252;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ButtonSync), kRpcRpcSendMessage, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSendMessage));
        kRpcRpcSelectButton = 374161425;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ButtonSync), kRpcRpcSelectButton, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSelectButton));
        kRpcRpcTapDown = 1647246402;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ButtonSync), kRpcRpcTapDown, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTapDown));
        kRpcRpcTapUp = 1901153851;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ButtonSync), kRpcRpcTapUp, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTapUp));
        kRpcRpcClick = 1885775397;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ButtonSync), kRpcRpcClick, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClick));
        NetworkCRC.RegisterBehaviour("ButtonSync", 0);
    }

    public override bool OnSerialize( NetworkWriter writer, bool forceAll) {
        // No synced state: returning false reports nothing to serialize, and OnDeserialize reads
        // nothing, so both sides stay in step.
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
    }
    #endregion

    /// <summary>
    /// Filled by the static constructor; used by the Call methods when writing and by registration
    /// when receiving.
    /// </summary>
    private static int kRpcRpcSendMessage;
    private static int kRpcRpcSelectButton;
    private static int kRpcRpcTapDown;
    private static int kRpcRpcTapUp;
    private static int kRpcRpcClick;
}
