// Stand-in for UnityEngine.Networking (UNET high-level API): NetworkIdentity and NetworkBehaviour (roles, sync-var dirty bits, and the Rpc/Command send and dispatch that woven scripts call).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>Marks a networked object: its netId and this process's role for it.</summary>
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }
        public bool isLocalPlayer { get; private set; }
        public bool hasAuthority { get; private set; }
        public NetworkConnection connectionToClient { get; private set; }
        public NetworkConnection connectionToServer { get; private set; }

        NetworkBehaviour[] m_Behaviours;

        /// <summary>The object's NetworkBehaviours in component order (the same order on every peer, as all instantiate the same prefab).</summary>
        internal NetworkBehaviour[] Behaviours
        {
            get { return m_Behaviours ?? (m_Behaviours = GetComponents<NetworkBehaviour>()); }
        }

        internal void SetUp(NetworkInstanceId id, bool server, bool owner, NetworkConnection toClient, NetworkConnection toServer)
        {
            netId = id;
            isServer = server;
            isClient = !server;
            isLocalPlayer = owner;
            hasAuthority = owner;
            connectionToClient = toClient;
            connectionToServer = toServer;
            m_Behaviours = null;
        }

        void OnDestroy()
        {
            if (netId.IsEmpty()) return;
            if (isServer) NetworkServer.Forget(this);
            else if (NetworkClient.s_Current != null) NetworkClient.s_Current.Forget(this);
        }
    }

    /// <summary>
    /// Base of networked scripts. The engine does not rewrite IL, so scripts are written in UNET's woven
    /// form (as ButtonSync and MotionSync are): a CallRpcX/CallCmdX sender writes the hash, netId and
    /// arguments and calls SendRPCInternal/SendCommandInternal; a static InvokeRpcX/InvokeCmdX reads
    /// them back and calls RpcX/CmdX, registered by hash from the static constructor; sync-var
    /// setters call SetSyncVar, and OnSerialize/OnDeserialize write and read the dirty fields.
    /// </summary>
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> s_Rpcs = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();
        static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> s_Commands = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

        [NonSerialized] internal float m_LastSendTime = float.NegativeInfinity;
        uint m_DirtyBits;

        NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

        public bool isServer { get { var id = Identity; return id != null && id.isServer && NetworkServer.active; } }
        public bool isClient { get { var id = Identity; return id != null && id.isClient; } }
        public bool isLocalPlayer { get { var id = Identity; return id != null && id.isLocalPlayer; } }
        public bool hasAuthority { get { var id = Identity; return id != null && id.hasAuthority; } }
        public NetworkInstanceId netId { get { var id = Identity; return id != null ? id.netId : default; } }
        public NetworkConnection connectionToServer { get { var id = Identity; return id != null ? id.connectionToServer : null; } }
        public NetworkConnection connectionToClient { get { var id = Identity; return id != null ? id.connectionToClient : null; } }

        // ---- sync vars ----
        protected uint syncVarDirtyBits { get { return m_DirtyBits; } }
        internal uint DirtyBits { get { return m_DirtyBits; } }

        public void SetDirtyBit(uint dirtyBit) { m_DirtyBits |= dirtyBit; }

        public void ClearAllDirtyBits()
        {
            m_LastSendTime = Time.unscaledTime;
            m_DirtyBits = 0;
        }

        /// <summary>The woven sync-var setter: stores a changed value and marks its bit for sending.</summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        /// <summary>Writes the state (all of it when initialState); the base has none.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        /// <summary>Reads what OnSerialize wrote; the base has none.</summary>
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        public virtual int GetNetworkChannel() { return 0; }
        public virtual float GetNetworkSendInterval() { return 0.1f; }

        // ---- Rpc / Command ----
        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_Rpcs[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func);
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_Commands[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func);
        }

        /// <summary>Server: sends a finished-by-us Rpc message (header, hash, netId, arguments) to every ready client.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object " + rpcName);
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendToReady(Identity, writer);
        }

        /// <summary>Client: sends a Command message to the server; only the owner of the object may.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority. " + cmdName);
                return;
            }
            var conn = connectionToServer;
            if (conn == null || !conn.isConnected)
            {
                Debug.LogError("Send command attempted with no client running [client=" + conn + "].");
                return;
            }
            writer.FinishMessage();
            conn.Send(writer);
        }

        internal static void InvokeRpc(NetworkIdentity id, int hash, NetworkReader reader)
        {
            Invoke(s_Rpcs, "RPC", id, hash, reader);
        }

        internal static void InvokeCommand(NetworkIdentity id, int hash, NetworkReader reader)
        {
            Invoke(s_Commands, "Command", id, hash, reader);
        }

        static void Invoke(Dictionary<int, KeyValuePair<Type, CmdDelegate>> table, string kind, NetworkIdentity id, int hash, NetworkReader reader)
        {
            KeyValuePair<Type, CmdDelegate> entry;
            if (!table.TryGetValue(hash, out entry))
            {
                Debug.LogError("Found no receiver for incoming " + kind + " [" + hash + "] on " + id.gameObject.name + ", the server and client should have the same NetworkBehaviour instances [netId=" + id.netId + "].");
                return;
            }
            foreach (var b in id.Behaviours)
            {
                if (b && entry.Key.IsInstanceOfType(b))
                {
                    entry.Value(b, reader);
                    return;
                }
            }
            Debug.LogError("Found no behaviour " + entry.Key.Name + " for incoming " + kind + " [" + hash + "] on " + id.gameObject.name + " [netId=" + id.netId + "].");
        }
    }
}
