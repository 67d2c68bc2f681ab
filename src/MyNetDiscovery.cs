/*
 * LAN discovery that turns the first received broadcast into a client connection. While no client
 * exists yet, it records the broadcast settings, points the NetworkManager at the sender and
 * starts the client, so later broadcasts are ignored.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MyNetDiscovery : NetworkDiscovery
{

	public BroadCastInfo Info;
	
	void Awake()
	{
		showGUI = false;
	}
	
	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		if (fromAddress != null && NetworkManager.singleton != null  && NetworkManager.singleton.client == null)
		{
			Info = new BroadCastInfo (this);
			NetworkManager.singleton.networkAddress = fromAddress;
			Debug.Log("Client discovery received broadcast from " + fromAddress);
			NetworkManager.singleton.StartClient();
		}
	}

	public class BroadCastInfo
	{	
		public int version;
		public int subversion;	
		public int hostId; // Connection Id on the host
		/// <summary>
		/// Copies the discovery's current version, subversion and host id at the moment the
		/// broadcast is received.
		/// </summary>
		public BroadCastInfo(NetworkDiscovery discovery)
		{
			version = discovery.broadcastVersion;
			subversion = discovery.broadcastSubVersion;
			hostId = discovery.hostId;
			Debug.Log ("broadcastVersion" + version);
			Debug.Log ("broadcastSubVersion" + subversion);
			Debug.Log ("hostId" + hostId);
		}
	}

}
