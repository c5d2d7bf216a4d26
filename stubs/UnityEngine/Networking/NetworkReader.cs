// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkReader, reads what NetworkWriter wrote.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private readonly byte[] m_Buffer;
        private readonly int m_Length;
        private int m_Position;

        public NetworkReader() : this(new byte[0]) { }

        public NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer ?? new byte[0];
            m_Length = m_Buffer.Length;
        }

        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public uint Position => (uint)m_Position;
        public int Length => m_Length;

        public void SeekZero() { m_Position = 0; }

        internal void Seek(int position) { m_Position = position; }

        private int Take(int count)
        {
            if (m_Position + count > m_Length)
                throw new IndexOutOfRangeException("NetworkReader: read past the end (" + (m_Position + count) + " > " + m_Length + ")");
            int at = m_Position;
            m_Position += count;
            return at;
        }

        public byte ReadByte() => m_Buffer[Take(1)];
        public sbyte ReadSByte() => (sbyte)ReadByte();
        public bool ReadBoolean() => ReadByte() == 1;
        public char ReadChar() => (char)ReadUInt16();

        public short ReadInt16() => BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(2), 2));
        public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(2), 2));
        public int ReadInt32() => BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(4), 4));
        public uint ReadUInt32() => BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(4), 4));
        public long ReadInt64() => BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(8), 8));
        public ulong ReadUInt64() => BinaryPrimitives.ReadUInt64LittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(8), 8));
        public float ReadSingle() => BinaryPrimitives.ReadSingleLittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(4), 4));
        public double ReadDouble() => BinaryPrimitives.ReadDoubleLittleEndian(new ReadOnlySpan<byte>(m_Buffer, Take(8), 8));

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return 240 + 256 * (uint)(a0 - 241) + a1;
            byte a2 = ReadByte();
            if (a0 == 249) return 2288 + 256 * (uint)a1 + a2;
            byte a3 = ReadByte();
            if (a0 == 250) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16);
            byte a4 = ReadByte();
            if (a0 == 251) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16) + ((uint)a4 << 24);
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = m_Buffer[m_Position];
            if (a0 <= 251) return ReadPackedUInt32();
            ReadByte();
            int bytes = a0 - 247;
            ulong value = 0;
            for (int i = 0; i < bytes; i++) value |= (ulong)ReadByte() << (i * 8);
            return value;
        }

        public string ReadString()
        {
            ushort count = ReadUInt16();
            if (count == 0) return string.Empty;
            int at = Take(count);
            return Encoding.UTF8.GetString(m_Buffer, at, count);
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0) throw new IndexOutOfRangeException("NetworkReader ReadBytes " + count);
            byte[] value = new byte[count];
            Array.Copy(m_Buffer, Take(count), value, 0, count);
            return value;
        }

        public byte[] ReadBytesAndSize()
        {
            ushort count = ReadUInt16();
            return count == 0 ? new byte[0] : ReadBytes(count);
        }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        public Vector4 ReadVector4() => new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        public Color ReadColor() => new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());


        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());

        public NetworkHash128 ReadNetworkHash128()
        {
            NetworkHash128 hash = default(NetworkHash128);
            for (int i = 0; i < 16; i++) hash[i] = ReadByte();
            return hash;
        }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }
    }
}
