// Stand-in for UnityEngine.Networking (UNET high-level API): NetworkWriter/NetworkReader, MsgType, NetworkInstanceId, NetworkError, LogFilter, NetworkCRC and the attributes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>Message type ids. Every message is [ushort body size][short type][body].</summary>
    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Command = 5;
        public const short UpdateVars = 8;
        public const short Ready = 35;
        public const short AddPlayer = 37;
    }

    public enum NetworkError
    {
        Ok = 0,
        BadMessage = 5,
        Timeout = 6,
    }

    public class LogFilter
    {
        public static bool logError { get; set; } = true;
    }

    /// <summary>The id of a networked object, the same on the server and every client.</summary>
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value { get { return m_Value; } }
        public bool IsEmpty() { return m_Value == 0; }
        public static NetworkInstanceId Invalid { get { return new NetworkInstanceId(uint.MaxValue); } }
        public bool Equals(NetworkInstanceId other) { return m_Value == other.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId o && Equals(o); }
        public override int GetHashCode() { return (int)m_Value; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    /// <summary>Writes values little-endian into a growing buffer; strings as a ushort byte count and UTF-8 (null is written as empty).</summary>
    public class NetworkWriter
    {
        byte[] m_Buffer = new byte[64];
        int m_Pos;

        public NetworkWriter() { }

        public short Position { get { return (short)m_Pos; } }

        public byte[] ToArray()
        {
            var a = new byte[m_Pos];
            Buffer.BlockCopy(m_Buffer, 0, a, 0, m_Pos);
            return a;
        }

        /// <summary>Starts a message: a size placeholder and the type.</summary>
        public void StartMessage(short msgType)
        {
            m_Pos = 0;
            Write((short)0);
            Write(msgType);
        }

        /// <summary>Fills in the size of the body written after the 4-byte header.</summary>
        public void FinishMessage()
        {
            if (m_Pos < 4) throw new InvalidOperationException("FinishMessage without a message header");
            int size = m_Pos - 4;
            if (size > ushort.MaxValue) throw new InvalidOperationException("Message too long: " + size + " bytes");
            BinaryPrimitives.WriteUInt16LittleEndian(m_Buffer.AsSpan(0), (ushort)size);
        }

        Span<byte> Take(int n)
        {
            if (m_Pos + n > m_Buffer.Length) Array.Resize(ref m_Buffer, Math.Max(m_Buffer.Length * 2, m_Pos + n));
            var s = m_Buffer.AsSpan(m_Pos, n);
            m_Pos += n;
            return s;
        }

        public void Write(byte value) { Take(1)[0] = value; }
        public void Write(bool value) { Take(1)[0] = value ? (byte)1 : (byte)0; }
        public void Write(short value) { BinaryPrimitives.WriteInt16LittleEndian(Take(2), value); }
        public void Write(ushort value) { BinaryPrimitives.WriteUInt16LittleEndian(Take(2), value); }
        public void Write(int value) { BinaryPrimitives.WriteInt32LittleEndian(Take(4), value); }
        public void Write(uint value) { BinaryPrimitives.WriteUInt32LittleEndian(Take(4), value); }
        public void Write(float value) { BinaryPrimitives.WriteSingleLittleEndian(Take(4), value); }
        public void Write(double value) { BinaryPrimitives.WriteDoubleLittleEndian(Take(8), value); }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > ushort.MaxValue) throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            Write((ushort)bytes.Length);
            bytes.CopyTo(Take(bytes.Length));
        }

        public void Write(Vector2 value) { Write(value.x); Write(value.y); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>7 bits a byte, low bits first; the high bit says more follow.</summary>
        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7f);
                value >>= 7;
                if (value != 0) b |= 0x80;
                Write(b);
            } while (value != 0);
        }
    }

    /// <summary>Reads what a NetworkWriter wrote, in the same order.</summary>
    public class NetworkReader
    {
        readonly byte[] m_Buffer;
        int m_Pos;
        readonly int m_End;

        public NetworkReader(byte[] buffer) : this(buffer, 0, buffer.Length) { }

        internal NetworkReader(byte[] buffer, int offset, int count)
        {
            m_Buffer = buffer;
            m_Pos = offset;
            m_End = offset + count;
        }

        public uint Position { get { return (uint)m_Pos; } }

        ReadOnlySpan<byte> Take(int n)
        {
            if (m_Pos + n > m_End) throw new IndexOutOfRangeException("NetworkReader: read past the end of the message");
            var s = new ReadOnlySpan<byte>(m_Buffer, m_Pos, n);
            m_Pos += n;
            return s;
        }

        public byte ReadByte() { return Take(1)[0]; }
        public bool ReadBoolean() { return Take(1)[0] != 0; }
        public short ReadInt16() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }
        public ushort ReadUInt16() { return BinaryPrimitives.ReadUInt16LittleEndian(Take(2)); }
        public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
        public uint ReadUInt32() { return BinaryPrimitives.ReadUInt32LittleEndian(Take(4)); }
        public float ReadSingle() { return BinaryPrimitives.ReadSingleLittleEndian(Take(4)); }
        public double ReadDouble() { return BinaryPrimitives.ReadDoubleLittleEndian(Take(8)); }

        public string ReadString()
        {
            int n = ReadUInt16();
            return n == 0 ? string.Empty : Encoding.UTF8.GetString(Take(n));
        }

        public Vector2 ReadVector2() { return new Vector2(ReadSingle(), ReadSingle()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public Color ReadColor() { return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7f) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new IndexOutOfRangeException("ReadPackedUInt32: malformed value");
        }
    }

    /// <summary>The networked script names and their channels, as each script registers them.</summary>
    public class NetworkCRC
    {
        static readonly Dictionary<string, int> s_Scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            lock (s_Scripts) s_Scripts[name] = channel;
        }
    }

    /// <summary>Marks a field the server sends to clients when it changes (the woven setter sets its dirty bit).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { }

    /// <summary>A method the server calls to run it on every client (through its CallRpc sender).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
    }

    /// <summary>A method a client calls to run it on the server (through its CallCmd sender).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
    }

    /// <summary>The channel and send interval of a NetworkBehaviour (the woven GetNetworkChannel/GetNetworkSendInterval return them).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute
    {
        public int channel = 0;
        public float sendInterval = 0.1f;
    }
}
