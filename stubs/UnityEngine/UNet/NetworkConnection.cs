// Stand-in for UnityEngine.Networking (UNET high-level API): NetworkConnection, NetworkServer and NetworkClient over loopback TCP; received messages run on the main loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>One TCP link. Messages are framed [ushort body size][short type][body], as NetworkWriter.FinishMessage leaves them.</summary>
    public class NetworkConnection
    {
        public int connectionId = -1;
        public string address;
        public bool isReady;
        public NetworkError lastError { get; internal set; }
        public bool isConnected { get { return m_Tcp != null && !m_Closed; } }

        internal NetworkIdentity playerIdentity;

        readonly TcpClient m_Tcp;
        readonly NetworkStream m_Stream;
        volatile bool m_Closed;

        internal NetworkConnection(TcpClient tcp, int id, string address)
        {
            m_Tcp = tcp;
            connectionId = id;
            this.address = address;
            if (tcp != null)
            {
                // Each link here is one TCP socket, while UNET runs its connections over its own
                // UDP transport with channels; nothing here takes a channel argument, so every
                // message arrives reliably and in order.
                tcp.NoDelay = true;
                m_Stream = tcp.GetStream();
            }
            else
            {
                m_Closed = true;
            }
        }

        /// <summary>Reads messages on a background thread; each is handled on the main loop. onLost runs once if the peer goes away.</summary>
        internal void StartReceiving(Action<NetworkConnection, short, NetworkReader> onMessage, Action<NetworkConnection> onLost)
        {
            var t = new Thread(() =>
            {
                var header = new byte[4];
                try
                {
                    while (!m_Closed)
                    {
                        if (!ReadFully(header, 4)) break;
                        int size = header[0] | header[1] << 8;
                        short type = (short)(header[2] | header[3] << 8);
                        var body = new byte[size];
                        if (size > 0 && !ReadFully(body, size)) break;
                        Engine.Post(() =>
                        {
                            if (m_Closed) return;
                            try { onMessage(this, type, new NetworkReader(body)); }
                            catch (IndexOutOfRangeException e)
                            {
                                lastError = NetworkError.BadMessage;
                                Debug.LogError("UNET: bad message of type " + type + " from " + address + ": " + e.Message);
                            }
                            catch (Exception e) { Debug.LogException(e); }
                        });
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                if (!m_Closed) Engine.Post(() => Lost(onLost));
            }) { IsBackground = true, Name = "UNET receive " + address };
            t.Start();
        }

        bool ReadFully(byte[] buffer, int count)
        {
            int n = 0;
            while (n < count)
            {
                int r = m_Stream.Read(buffer, n, count - n);
                if (r <= 0) return false;
                n += r;
            }
            return true;
        }

        void Lost(Action<NetworkConnection> onLost)
        {
            if (m_Closed) return;
            Close();
            onLost(this);
        }

        /// <summary>Sends a finished message (StartMessage … FinishMessage). False if the link is gone.</summary>
        internal bool Send(NetworkWriter writer)
        {
            if (m_Closed) return false;
            try
            {
                var bytes = writer.ToArray();
                m_Stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                lastError = NetworkError.Timeout;
                return false;
            }
        }

        internal void SendMessage(short type, Action<NetworkWriter> body)
        {
            var w = new NetworkWriter();
            w.StartMessage(type);
            body?.Invoke(w);
            w.FinishMessage();
            Send(w);
        }

        /// <summary>Closes the link from this side; no disconnect callback follows.</summary>
        public void Disconnect()
        {
            Close();
        }

        void Close()
        {
            m_Closed = true;
            try { m_Tcp?.Close(); } catch (SocketException) { }
        }

        public override string ToString()
        {
            return "connectionId: " + connectionId + " address: " + address + " isReady: " + isReady;
        }
    }

    /// <summary>The server side: listens on 127.0.0.1, keeps the spawned objects and sends them to ready clients.</summary>
    public class NetworkServer
    {
        public static bool active { get; private set; }

        internal static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        internal static readonly Dictionary<uint, NetworkIdentity> s_Objects = new Dictionary<uint, NetworkIdentity>();
        static NetworkManager s_Manager;
        static TcpListener s_Listener;
        static uint s_NextNetId = 1;
        static int s_NextConnectionId = 1;

        internal static bool Listen(int port, NetworkManager manager)
        {
            TcpListener listener;
            try
            {
                // Binds only the loopback address, so only clients on this machine can connect;
                // UNET's NetworkServer.Listen(port) accepts connections on all interfaces.
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("StartServer listen failed on port " + port + ": " + e.Message);
                return false;
            }
            s_Listener = listener;
            s_Manager = manager;
            active = true;
            Engine.WriteOut("UNET server: listening on 127.0.0.1:" + port);
            var t = new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = listener.AcceptTcpClient(); }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { break; }
                    Engine.Post(() => Accepted(listener, c));
                }
            }) { IsBackground = true, Name = "UNET accept " + port };
            t.Start();
            return true;
        }

        static void Accepted(TcpListener listener, TcpClient tcp)
        {
            if (listener != s_Listener || !s_Manager)
            {
                tcp.Close();
                return;
            }
            string addr = tcp.Client.RemoteEndPoint is IPEndPoint ep ? ep.Address.ToString() : "?";
            var conn = new NetworkConnection(tcp, s_NextConnectionId++, addr);
            s_Connections.Add(conn);
            Engine.WriteOut("UNET server: client " + conn.connectionId + " connected from " + addr);
            conn.StartReceiving(OnMessage, OnLost);
            s_Manager.OnServerConnect(conn);
        }

        static void OnLost(NetworkConnection conn)
        {
            s_Connections.Remove(conn);
            Engine.WriteOut("UNET server: client " + conn.connectionId + " disconnected");
            if (s_Manager) s_Manager.OnServerDisconnect(conn);
        }

        static void OnMessage(NetworkConnection conn, short type, NetworkReader reader)
        {
            switch (type)
            {
                case MsgType.Ready:
                    conn.isReady = true;
                    foreach (var id in new List<NetworkIdentity>(s_Objects.Values)) SendSpawn(conn, id);
                    break;
                case MsgType.AddPlayer:
                    short controllerId = reader.ReadInt16();
                    // Any second AddPlayer on a connection is refused, whatever its controller id,
                    // while UNET allows one player per controller id on a connection.
                    if (conn.playerIdentity != null)
                    {
                        Debug.LogError("AddPlayer: the connection already has a player");
                        break;
                    }
                    s_Manager.OnServerAddPlayer(conn, controllerId);
                    break;
                case MsgType.Command:
                {
                    int hash = (int)reader.ReadPackedUInt32();
                    var netId = reader.ReadNetworkId();
                    NetworkIdentity target;
                    if (!s_Objects.TryGetValue(netId.Value, out target) || !target)
                    {
                        Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                        break;
                    }
                    if (target.connectionToClient != conn)
                    {
                        Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                        break;
                    }
                    NetworkBehaviour.InvokeCommand(target, hash, reader);
                    break;
                }
                default:
                    conn.lastError = NetworkError.BadMessage;
                    s_Manager.OnServerError(conn, (int)NetworkError.BadMessage);
                    break;
            }
        }

        /// <summary>Makes player the connection's player object: gives it a netId and spawns it on every ready client.</summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (!active || conn == null || player == null) return false;
            // A player object without a NetworkIdentity gets one added here; UNET's
            // AddPlayerForConnection logs an error and returns false instead.
            var id = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            // playerControllerId is ignored: the connection keeps a single playerIdentity, where
            // UNET records a PlayerController under that id.
            id.SetUp(new NetworkInstanceId(s_NextNetId++), true, false, conn, null);
            conn.playerIdentity = id;
            s_Objects[id.netId.Value] = id;
            foreach (var c in s_Connections) if (c.isReady) SendSpawn(c, id);
            return true;
        }

        /// <summary>Destroys the connection's player object here and on the clients.</summary>
        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            var id = conn == null ? null : conn.playerIdentity;
            if (conn != null) conn.playerIdentity = null;
            if (id == null) return;
            Forget(id);
            if (id) Object.Destroy(id.gameObject);
        }

        static void SendSpawn(NetworkConnection c, NetworkIdentity id)
        {
            if (!id) return;
            c.SendMessage(MsgType.ObjectSpawn, w =>
            {
                w.Write(id.netId);
                w.Write(id.connectionToClient == c);
                w.Write(id.transform.position);
                w.Write(id.transform.rotation);
                foreach (var b in id.Behaviours) b.OnSerialize(w, true);
            });
        }

        internal static void SendToReady(NetworkIdentity id, NetworkWriter finishedMessage)
        {
            foreach (var c in s_Connections.ToArray())
                if (c.isReady) c.Send(finishedMessage);
        }

        /// <summary>Sends each behaviour whose sync vars are dirty and whose send interval has passed, then clears its bits.</summary>
        internal static void SendDirtyVars()
        {
            foreach (var id in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (!id) continue;
                var behaviours = id.Behaviours;
                for (int i = 0; i < behaviours.Length; i++)
                {
                    var b = behaviours[i];
                    if (!b || b.DirtyBits == 0) continue;
                    if (Time.unscaledTime - b.m_LastSendTime < b.GetNetworkSendInterval()) continue;
                    var w = new NetworkWriter();
                    w.StartMessage(MsgType.UpdateVars);
                    w.Write(id.netId);
                    w.WritePackedUInt32((uint)i);
                    b.OnSerialize(w, false);
                    w.FinishMessage();
                    SendToReady(id, w);
                    b.ClearAllDirtyBits();
                }
            }
        }

        /// <summary>Drops an object from the spawned set and tells the clients to destroy their copies.</summary>
        internal static void Forget(NetworkIdentity id)
        {
            if (!s_Objects.Remove(id.netId.Value)) return;
            foreach (var c in s_Connections.ToArray())
                if (c.isReady) c.SendMessage(MsgType.ObjectDestroy, w => w.Write(id.netId));
        }

        internal static void Shutdown()
        {
            if (s_Listener != null)
            {
                try { s_Listener.Stop(); } catch (SocketException) { }
                s_Listener = null;
            }
            foreach (var c in s_Connections.ToArray()) c.Disconnect();
            s_Connections.Clear();
            foreach (var id in new List<NetworkIdentity>(s_Objects.Values)) if (id) Object.Destroy(id.gameObject);
            s_Objects.Clear();
            s_Manager = null;
            active = false;
        }

        internal static bool IsRunBy(NetworkManager manager)
        {
            return active && ReferenceEquals(s_Manager, manager);
        }
    }

    /// <summary>The client side: one connection to the server and the copies of the objects it spawned.</summary>
    public class NetworkClient
    {
        public static bool active { get; private set; }

        public NetworkConnection connection { get; private set; }
        public bool isConnected { get { return connection != null && connection.isConnected; } }

        internal static NetworkClient s_Current;
        readonly Dictionary<uint, NetworkIdentity> m_Objects = new Dictionary<uint, NetworkIdentity>();
        readonly NetworkManager m_Manager;
        bool m_Stopped;

        internal NetworkClient(NetworkManager manager)
        {
            m_Manager = manager;
        }

        internal void Connect(string host, int port)
        {
            active = true;
            s_Current = this;
            Engine.BeginWork();
            Task.Run(async () =>
            {
                TcpClient tcp = new TcpClient();
                string error = null;
                try
                {
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await tcp.ConnectAsync(host, port, cts.Token);
                }
                catch (Exception e) when (e is SocketException || e is OperationCanceledException || e is ArgumentException)
                {
                    error = e.Message;
                    tcp.Dispose();
                    tcp = null;
                }
                finally
                {
                    var t = tcp;
                    var err = error;
                    Engine.Post(() => Connected(t, host, port, err));
                    Engine.EndWork();
                }
            });
        }

        void Connected(TcpClient tcp, string host, int port, string error)
        {
            if (m_Stopped || !m_Manager)
            {
                tcp?.Close();
                return;
            }
            connection = new NetworkConnection(tcp, 0, host);
            if (tcp == null)
            {
                connection.lastError = NetworkError.Timeout;
                Debug.LogWarning("UNET client could not connect to " + host + ": " + error);
                m_Manager.OnClientDisconnect(connection);
                return;
            }
            Engine.WriteOut("UNET client: connected to " + host + ":" + port);
            connection.StartReceiving(OnMessage, c =>
            {
                Engine.WriteOut("UNET client: disconnected from " + host);
                if (!m_Stopped && m_Manager) m_Manager.OnClientDisconnect(c);
            });
            m_Manager.OnClientConnect(connection);
        }

        void OnMessage(NetworkConnection conn, short type, NetworkReader reader)
        {
            if (m_Stopped) return;
            switch (type)
            {
                case MsgType.ObjectSpawn:
                    Spawn(conn, reader);
                    break;
                case MsgType.ObjectDestroy:
                {
                    var netId = reader.ReadNetworkId();
                    NetworkIdentity id;
                    if (m_Objects.TryGetValue(netId.Value, out id))
                    {
                        m_Objects.Remove(netId.Value);
                        if (id) Object.Destroy(id.gameObject);
                    }
                    break;
                }
                case MsgType.Rpc:
                {
                    int hash = (int)reader.ReadPackedUInt32();
                    var netId = reader.ReadNetworkId();
                    NetworkIdentity id;
                    if (!m_Objects.TryGetValue(netId.Value, out id) || !id)
                    {
                        Debug.LogWarning("Could not find target object with netId:" + netId + " for RPC call");
                        break;
                    }
                    NetworkBehaviour.InvokeRpc(id, hash, reader);
                    break;
                }
                case MsgType.UpdateVars:
                {
                    var netId = reader.ReadNetworkId();
                    int index = (int)reader.ReadPackedUInt32();
                    NetworkIdentity id;
                    if (!m_Objects.TryGetValue(netId.Value, out id) || !id) break;
                    var behaviours = id.Behaviours;
                    if (index < behaviours.Length) behaviours[index].OnDeserialize(reader, false);
                    break;
                }
                default:
                    conn.lastError = NetworkError.BadMessage;
                    m_Manager.OnClientError(conn, (int)NetworkError.BadMessage);
                    break;
            }
        }

        void Spawn(NetworkConnection conn, NetworkReader reader)
        {
            var netId = reader.ReadNetworkId();
            bool owner = reader.ReadBoolean();
            Vector3 position = reader.ReadVector3();
            Quaternion rotation = reader.ReadQuaternion();
            NetworkIdentity id;
            if (!m_Objects.TryGetValue(netId.Value, out id) || !id)
            {
                // Every object the server spawns becomes a copy of the manager's playerPrefab on
                // the client; UNET picks the prefab from its registered spawnable prefabs by the
                // asset id in the spawn message.
                var prefab = m_Manager.playerPrefab;
                if (prefab == null)
                {
                    Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? netId=" + netId);
                    return;
                }
                var go = (GameObject)Object.Instantiate(prefab, position, rotation);
                id = go.GetComponent<NetworkIdentity>() ?? go.AddComponent<NetworkIdentity>();
                id.SetUp(netId, false, owner, null, conn);
                m_Objects[netId.Value] = id;
            }
            foreach (var b in id.Behaviours) b.OnDeserialize(reader, true);
        }

        internal void Forget(NetworkIdentity id)
        {
            NetworkIdentity known;
            if (m_Objects.TryGetValue(id.netId.Value, out known) && ReferenceEquals(known, id)) m_Objects.Remove(id.netId.Value);
        }

        /// <summary>Closes the connection and destroys the spawned copies.</summary>
        internal void Shutdown()
        {
            m_Stopped = true;
            connection?.Disconnect();
            foreach (var id in new List<NetworkIdentity>(m_Objects.Values)) if (id) Object.Destroy(id.gameObject);
            m_Objects.Clear();
            if (s_Current == this)
            {
                s_Current = null;
                active = false;
            }
        }
    }
}
