/*
 * Drives the sync-channel connection. Setup reads the saved channel name and chooses server
 * ("Send…") or client ("Recv…"). It derives a discovery broadcast key, then either starts hosting
 * and broadcasting or listens for a host. Clear, Pause/Resume and the Server* methods stop and
 * restart the same pieces, each guarded by the stored channel string or Connect mode. The
 * overridden callbacks log network errors and pass connect and disconnect events to MenuContext,
 * resetting menus and camera when a client drops. Setup must run first so that channelString and
 * Connect are set.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;
using System.IO;

public class MyNetManager : NetworkManager
{

	public NetworkDiscovery discovery;
	[SerializeField]
	private string channelString;
	private bool HasScreenSaver;
	public Constants.ConnectionStatus Connect;
	private IEnumerator routine;
	
	public void Setup()
	{
		this.HasScreenSaver = false;
		// An empty value means no channel was chosen; that takes the else branch and disables
		// discovery.
		this.channelString = PlayerPrefs.GetString("Select_Sync_Channel", string.Empty);
		ShowGUI ();
		if (!string.IsNullOrEmpty(this.channelString))
		{
			Debug.LogError(channelString);
			// A name that matches neither prefix leaves Connect at its previous value.
			if (this.channelString.StartsWith("Recv")) {
				this.Connect = Constants.ConnectionStatus.Client;
			}
			if(this.channelString.StartsWith("Send")) {
				this.Connect = Constants.ConnectionStatus.Server;
			}

			// Key = last character as a digit + 4 × app index. For example, "Send2" with app index
			// 1 gives 2 + 4 = 6. A non-digit last character makes int.Parse throw.
			discovery.broadcastKey = int.Parse(this.channelString.Substring(channelString.Length -1 ,1)) + (4 * AppDocument.GetAppIndex());
			discovery.Initialize();

			if (this.Connect == Constants.ConnectionStatus.Server)
			{
				
				this.discovery.StartAsServer();
				base.StartServer();
			}
			
			if (this.Connect == Constants.ConnectionStatus.Client)
			{

				// Clients raise both progress circles' max amount to 1.1 and hide the glasses
				// button's renderers, its collider and the cardboard switch.
				this.SetMaxAmount(1.1f);
				
				LowerUI lowerUi = GameObject.Find("LowerUI").GetComponent<LowerUI>();
				GameObject glassButton = lowerUi.GlassesButton.gameObject;
				
				if(glassButton.activeSelf)
				{
					glassButton.GetComponent<Renderer>().enabled=false;
					glassButton.GetComponent<BoxCollider>().enabled=false;
					glassButton.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
				}
				
				MenuContext.Instance.m_ScreenUI.EnabledSwitchCardBoardButton(false);
				
				this.discovery.StartAsClient();
			}
		}
		else
		{
			this.Connect = Constants.ConnectionStatus.None;
			GameObject.Find("NetworkDiscovery").GetComponent<NetworkDiscovery>().enabled = false;
		}
	}
	
	public void Clear()
	{		
		// Any non-server mode, including None, goes through StopClient.
		if (this.Connect == Constants.ConnectionStatus.Server)
		{
			base.StopServer();
		}
		else
		{
			base.StopClient();
		}
		this.Connect = Constants.ConnectionStatus.None;
		// Emptying channelString makes ApplicationPause, ServerPause and ServerResume do nothing
		// until Setup runs again.
		this.discovery.broadcastKey = 0;
		this.channelString = string.Empty;
		this.discovery.enabled = false;
	}
	
	private void DOScreenSaver(bool start)
	{
		// The screensaver player opens the file from the persistent data folder (LocalFilePaths has
		// no data path on Android).
		string filePath = Application.persistentDataPath + "/screensaver" + ".mp4";

		if (File.Exists (filePath)) {
			// Starts only when not already running, but always forwards a stop; HasScreenSaver
			// tracks the last state sent.
			if (!this.HasScreenSaver || !start) {
				this.HasScreenSaver = start;
				VideoManager.Instance.VideoController.DOScreenSaver(start,0);
			}
		} else {
			Debug.LogError ("not found ScreenSaver file " + filePath);
		}
	}

	public void ShowGUI()
	{
		// Turns off the NetworkManagerHUD if one is present; like HideGUI, but tolerant of a
		// missing component.
		if (GetComponent<NetworkManagerHUD> () != null) {
			NetworkManagerHUD nmHud = GetComponent<NetworkManagerHUD> ();
			nmHud.showGUI = false;
			nmHud.enabled = false;
		}
	}
	
	public void HideGUI()
	{
		NetworkManagerHUD nmHud = GetComponent<NetworkManagerHUD>();
		nmHud.showGUI = false;
		nmHud.enabled = false;
	}
	
	public void SetMaxAmount(float amount)
	{
		GameObject.Find("MenuController").GetComponent<ProgressCircleforMenu>().SetMaxAmount = amount;

		string objectRoot = VideoManager.Instance.SpherePath;
		string objectPath = objectRoot + "/ProgressCircleCtrl";
		GameObject.Find(objectPath).GetComponent<ProgressCircle>().SetMaxAmount = amount;
	}
	
	public void ApplicationPause()
	{
		bool boolPause = MenuContext.Instance.IsPauseStatus;
		
		// Re-initializes discovery, then stops or restarts depending on MenuContext's pause flag.
		if (this.channelString.Length > 0)
		{
			this.discovery.Initialize();
			
			if (boolPause)
			{
				this.Pause();
			}
			else
			{
				this.Resume();
			}
		}
	}
	
	public void ServerPause()
	{
		if (this.channelString.Length > 0)
		{
			this.discovery.Initialize();
			base.StopServer();
		}
	}

	public void ServerResume()
	{
		if (this.channelString.Length > 0)
		{
			this.discovery.Initialize();
			this.discovery.StartAsServer();
			base.StartServer();
		}
	}

	public void ClientPause()
	{

	}

	public void ClientResume()
	{

	}


	public void Pause()
	{
		if (this.Connect == Constants.ConnectionStatus.Server)
		{
			base.StopServer();
		}
		else
		{
			base.StopClient();
			// Clients also stop discovery broadcasting, which Resume restarts through
			// StartAsClient.
			discovery.StopBroadcast();
		}
	}
	
	public void Resume()
	{
		if (this.Connect == Constants.ConnectionStatus.Server)
		{
			this.discovery.StartAsServer();
			base.StartServer();
		}
		else
		{
			discovery.StartAsClient();
		}
	}
#region override for callback

	public override void OnClientConnect(NetworkConnection conn)
	{
		// Called on the client when connected to a server.

		Debug.Log ("OnClientConnect");

		if (conn.lastError != NetworkError.Ok)
		{
			if (LogFilter.logError) { Debug.LogError("OnClientConnect due to error: " + conn.lastError); }
		}
		
		base.OnClientConnect(conn);

		MenuContext.Instance.ClientConnect ();
		MenuContext.Instance.SetRotationEnabled (true);
		// Reapplies the client's 1.1 max amount to both progress circles after each connection.
		SetMaxAmount (1.1f);
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{

		Debug.Log ("OnClientDisconnect");
		
		if (conn.lastError != NetworkError.Ok)
		{
			if (LogFilter.logError) { Debug.LogError("OnClientDisconnect due to error: " + conn.lastError); }
		}
		
		
		base.OnClientDisconnect(conn);

		// Stops the client explicitly, then cancels menu hits, resets the main camera to identity
		// and removes the scenario detail panel, so the viewer returns to a neutral state.
		base.StopClient ();
		MenuContext.Instance.ClientDisconnect ();
		MenuContext.Instance.SetRotationEnabled (false);
		GameObject.Find ("MenuController").GetComponent<ProgressCircleforMenu> ().StopProgress ();
		GameObject.Find ("MenuItems").BroadcastMessage ("HitCancel");
		GameObject.Find ("MenuItems").BroadcastMessage ("HitBtnCancel");
		GameObject.Find ("CategoryManager").BroadcastMessage ("HitCancel", SendMessageOptions.DontRequireReceiver);
		GameObject.Find ("MainCamera").transform.rotation = Quaternion.identity;
		MenuContext.Instance.ForceDestroyScenarioDetailPanel ();



	}

	public override void OnServerConnect(NetworkConnection conn)
	{

		Debug.Log ("OnServerConnect");
		base.OnServerConnect (conn);
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		Debug.Log ("OnServerDisconnect");
		base.OnServerDisconnect (conn);
		// Called on the server when the client's connection is destroyed.
		
		if (conn.lastError != NetworkError.Ok)
		{
			if (LogFilter.logError) { Debug.LogError("OnServerDisconnect due to error: " + conn.lastError); }
		}
		
		// On a lost client, the server side only logs the error and notifies MenuContext.
		MenuContext.Instance.ServerDisconnect ();
		
 
	}

	public override void OnStopHost()
	{
		base.OnStopHost();
	}

	public override void OnStopServer()
	{
		base.OnStopServer () ;
	}

	public override void OnClientError(NetworkConnection conn, int errorCode)
	{
		Debug.LogError("OnClientError errorCode : " + errorCode);
	}

	public override void OnServerError(NetworkConnection conn, int errorCode)
	{
		Debug.LogError("OnServerError errorCode : " + errorCode);
	}
	
#endregion
}
