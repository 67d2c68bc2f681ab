// Stand-in for UnityEngine.Networking (UNET high-level API): NetworkManager (server/client start and stop, player spawning, the callbacks) and NetworkManagerHUD.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 47778;      // UNET's default is 7777; kept clear of the ports other runs on this machine take
        /// <summary>Instantiated for each client that joins, on the server and (as a copy) on every client.</summary>
        public GameObject playerPrefab;
        /// <summary>The running client, or null.</summary>
        [System.NonSerialized] public NetworkClient client;

        void Awake()
        {
            singleton = this;
        }

        void Update()
        {
            if (NetworkServer.IsRunBy(this)) NetworkServer.SendDirtyVars();
        }

        void OnDestroy()
        {
            if (NetworkServer.IsRunBy(this)) NetworkServer.Shutdown();
            if (client != null) StopClient();
            if (ReferenceEquals(singleton, this)) singleton = null;
        }

        /// <summary>Listens for clients on 127.0.0.1:networkPort.</summary>
        public bool StartServer()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("StartServer: a server is already running");
                return false;
            }
            return NetworkServer.Listen(networkPort, this);
        }

        /// <summary>Connects to networkAddress:networkPort; OnClientConnect (or OnClientDisconnect on failure) follows.</summary>
        public NetworkClient StartClient()
        {
            if (client != null) StopClient();
            client = new NetworkClient(this);
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopServer()
        {
            if (!NetworkServer.IsRunBy(this)) return;
            OnStopServer();
            NetworkServer.Shutdown();
        }

        public void StopClient()
        {
            if (client == null) return;
            client.Shutdown();
            client = null;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        // ---- server callbacks ----
        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }

        /// <summary>A client asked for its player: instantiate playerPrefab and spawn it as that client's player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            var player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopHost() { }

        // ---- client callbacks ----
        /// <summary>Connected: tell the server this client is ready and ask for its player.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            conn.isReady = true;
            conn.SendMessage(MsgType.Ready, null);
            conn.SendMessage(MsgType.AddPlayer, w => w.Write((short)0));
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
    }

    /// <summary>The manager's debug GUI: start a server or a client, or stop.</summary>
    public class NetworkManagerHUD : MonoBehaviour
    {
        [System.NonSerialized] public NetworkManager manager;   // the NetworkManager beside it unless set
        public bool showGUI = true;

        void OnGUI()
        {
            if (!showGUI) return;
            if (manager == null) manager = GetComponent<NetworkManager>();
            if (manager == null) return;
            bool server = NetworkServer.IsRunBy(manager);
            if (!server && manager.client == null)
            {
                if (GUILayout.Button("LAN Server Only(S)")) manager.StartServer();
                if (GUILayout.Button("LAN Client(C)")) manager.StartClient();
                GUILayout.Label("Address: " + manager.networkAddress + ":" + manager.networkPort);
            }
            else
            {
                if (server) GUILayout.Label("Server: port=" + manager.networkPort);
                if (manager.client != null) GUILayout.Label("Client: address=" + manager.networkAddress + " port=" + manager.networkPort);
                if (GUILayout.Button("Stop (X)")) manager.StopHost();
            }
        }
    }
}
