// Stand-in for UnityEngine.Networking (UNET high-level API): NetworkDiscovery, LAN discovery by UDP datagrams on loopback (127.0.0.1:broadcastPort).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A server sends [magic][key][version][subversion][data] every broadcastInterval ms while running;
    /// a client listening on broadcastPort hands each datagram whose key, version and subversion match
    /// its own to OnReceivedBroadcast on the main loop (while the component is enabled).
    /// </summary>
    public class NetworkDiscovery : MonoBehaviour
    {
        const int MaxDataSize = 1024;
        static readonly byte[] Magic = { (byte)'U', (byte)'N', (byte)'D', 1 };

        public int broadcastPort = 47777;
        public int broadcastKey = 2222;
        public int broadcastVersion = 1;
        public int broadcastSubVersion = 1;
        public int broadcastInterval = 1000;
        public string broadcastData = "HELLO";
        /// <summary>
        /// showGUI has no effect in this stub, which draws nothing, unlike UNET's NetworkDiscovery,
        /// whose OnGUI shows buttons to start and stop discovery.
        /// </summary>
        public bool showGUI = true;

        public int hostId { get; private set; } = -1;
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        [NonSerialized] byte[] m_Data;
        [NonSerialized] UdpClient m_Socket;
        [NonSerialized] byte[] m_Packet;
        float m_NextSend;

        /// <summary>Takes broadcastData as the payload to send; false if it is too large.</summary>
        public bool Initialize()
        {
            var data = Encoding.UTF8.GetBytes(broadcastData ?? string.Empty);
            if (data.Length >= MaxDataSize)
            {
                Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + MaxDataSize);
                return false;
            }
            m_Data = data;
            return true;
        }

        public bool StartAsServer()
        {
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsServer already started");
                return false;
            }
            if (m_Data == null)
            {
                Debug.LogError("NetworkDiscovery StartAsServer - not initialized");
                return false;
            }
            var packet = new byte[Magic.Length + 12 + m_Data.Length];
            Magic.CopyTo(packet, 0);
            BitConverter.TryWriteBytes(packet.AsSpan(4), broadcastKey);
            BitConverter.TryWriteBytes(packet.AsSpan(8), broadcastVersion);
            BitConverter.TryWriteBytes(packet.AsSpan(12), broadcastSubVersion);
            m_Data.CopyTo(packet, 16);
            m_Packet = packet;
            m_Socket = new UdpClient(AddressFamily.InterNetwork);
            running = isServer = true;
            isClient = false;
            hostId = 0;
            m_NextSend = Time.unscaledTime;
            Engine.WriteOut("UNET discovery: broadcasting on port " + broadcastPort + " with key " + broadcastKey);
            Send();
            return true;
        }

        public bool StartAsClient()
        {
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsClient already started");
                return false;
            }
            UdpClient socket;
            try
            {
                socket = new UdpClient(AddressFamily.InterNetwork);
                socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                socket.Client.Bind(new IPEndPoint(IPAddress.Loopback, broadcastPort));
            }
            catch (SocketException e)
            {
                Debug.LogError("NetworkDiscovery StartAsClient - could not listen on port " + broadcastPort + ": " + e.Message);
                return false;
            }
            m_Socket = socket;
            running = isClient = true;
            isServer = false;
            hostId = 0;
            int key = broadcastKey, version = broadcastVersion, subVersion = broadcastSubVersion;
            var t = new Thread(() => Receive(socket, key, version, subVersion)) { IsBackground = true, Name = "UNET discovery" };
            t.Start();
            Engine.WriteOut("UNET discovery: listening on port " + broadcastPort + " for key " + broadcastKey);
            return true;
        }

        public void StopBroadcast()
        {
            if (!running)
            {
                Debug.LogError("NetworkDiscovery StopBroadcast not initialized");
                return;
            }
            CloseSocket();
            running = isServer = isClient = false;
            hostId = -1;
        }

        /// <summary>Called on a client for each matching broadcast.</summary>
        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        void Update()
        {
            if (running && isServer && Time.unscaledTime >= m_NextSend) Send();
        }

        void OnDestroy()
        {
            CloseSocket();
            running = false;
        }

        void Send()
        {
            m_NextSend = Time.unscaledTime + Mathf.Max(broadcastInterval, 1) / 1000f;
            try { m_Socket.Send(m_Packet, m_Packet.Length, new IPEndPoint(IPAddress.Loopback, broadcastPort)); }
            catch (SocketException e) { Debug.LogWarning("NetworkDiscovery send failed: " + e.Message); }
        }

        void Receive(UdpClient socket, int key, int version, int subVersion)
        {
            var any = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] packet;
                try { packet = socket.Receive(ref any); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
                if (packet.Length < 16 || packet[0] != Magic[0] || packet[1] != Magic[1] || packet[2] != Magic[2] || packet[3] != Magic[3]) continue;
                if (BitConverter.ToInt32(packet, 4) != key || BitConverter.ToInt32(packet, 8) != version ||
                    BitConverter.ToInt32(packet, 12) != subVersion) continue;
                string from = any.Address.ToString();
                string data = Encoding.UTF8.GetString(packet, 16, packet.Length - 16);
                Engine.Post(() =>
                {
                    if (!this) { if (ReferenceEquals(m_Socket, socket)) CloseSocket(); return; }
                    if (ReferenceEquals(m_Socket, socket) && running && isClient && isActiveAndEnabled)
                        OnReceivedBroadcast(from, data);
                });
            }
        }

        void CloseSocket()
        {
            if (m_Socket == null) return;
            try { m_Socket.Close(); } catch (SocketException) { }
            m_Socket = null;
        }
    }
}
