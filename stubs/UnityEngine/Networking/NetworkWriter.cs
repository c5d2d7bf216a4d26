// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkWriter, a growing little-endian byte buffer.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        private byte[] m_Buffer;
        private int m_Position;

        public NetworkWriter() { m_Buffer = new byte[64]; }

        public NetworkWriter(byte[] buffer)
        {
            m_Buffer = buffer ?? new byte[64];
            m_Position = 0;
        }

        public short Position => (short)m_Position;

        internal int Length => m_Position;

        public byte[] ToArray()
        {
            byte[] copy = new byte[m_Position];
            Array.Copy(m_Buffer, copy, m_Position);
            return copy;
        }

        public byte[] AsArray() => m_Buffer;

        public void SeekZero() { m_Position = 0; }

        private void Reserve(int count)
        {
            int needed = m_Position + count;
            if (needed <= m_Buffer.Length) return;
            int size = Math.Max(needed, m_Buffer.Length * 2);
            Array.Resize(ref m_Buffer, size);
        }

        // Message framing: [ushort size of the body][short msgType][body].
        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        public void FinishMessage()
        {
            ushort size = (ushort)(m_Position - 4);
            BinaryPrimitives.WriteUInt16LittleEndian(new Span<byte>(m_Buffer, 0, 2), size);
        }

        // Variable length: 1 to 5 bytes, small values take one byte.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                Write((byte)(value & 0xFF));
                Write((byte)((value >> 8) & 0xFF));
                Write((byte)((value >> 16) & 0xFF));
            }
            else
            {
                Write((byte)251);
                Write((byte)(value & 0xFF));
                Write((byte)((value >> 8) & 0xFF));
                Write((byte)((value >> 16) & 0xFF));
                Write((byte)((value >> 24) & 0xFF));
            }
        }

        public void WritePackedUInt64(ulong value)
        {
            if (value <= uint.MaxValue && value <= 16777215)
            {
                WritePackedUInt32((uint)value);
                return;
            }
            int bytes = 4;
            while (bytes < 8 && (value >> (bytes * 8)) != 0) bytes++;
            Write((byte)(247 + bytes));
            for (int i = 0; i < bytes; i++) Write((byte)((value >> (i * 8)) & 0xFF));
        }

        public void Write(byte value)
        {
            Reserve(1);
            m_Buffer[m_Position++] = value;
        }

        public void Write(sbyte value) => Write((byte)value);
        public void Write(bool value) => Write((byte)(value ? 1 : 0));
        public void Write(char value) => Write((ushort)value);

        public void Write(short value)
        {
            Reserve(2);
            BinaryPrimitives.WriteInt16LittleEndian(new Span<byte>(m_Buffer, m_Position, 2), value);
            m_Position += 2;
        }

        public void Write(ushort value)
        {
            Reserve(2);
            BinaryPrimitives.WriteUInt16LittleEndian(new Span<byte>(m_Buffer, m_Position, 2), value);
            m_Position += 2;
        }

        public void Write(int value)
        {
            Reserve(4);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(m_Buffer, m_Position, 4), value);
            m_Position += 4;
        }

        public void Write(uint value)
        {
            Reserve(4);
            BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(m_Buffer, m_Position, 4), value);
            m_Position += 4;
        }

        public void Write(long value)
        {
            Reserve(8);
            BinaryPrimitives.WriteInt64LittleEndian(new Span<byte>(m_Buffer, m_Position, 8), value);
            m_Position += 8;
        }

        public void Write(ulong value)
        {
            Reserve(8);
            BinaryPrimitives.WriteUInt64LittleEndian(new Span<byte>(m_Buffer, m_Position, 8), value);
            m_Position += 8;
        }

        public void Write(float value)
        {
            Reserve(4);
            BinaryPrimitives.WriteSingleLittleEndian(new Span<byte>(m_Buffer, m_Position, 4), value);
            m_Position += 4;
        }

        public void Write(double value)
        {
            Reserve(8);
            BinaryPrimitives.WriteDoubleLittleEndian(new Span<byte>(m_Buffer, m_Position, 8), value);
            m_Position += 8;
        }

        // UTF-8 with a ushort byte count; null is written as the empty string.
        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= 32768) throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            Write((ushort)bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

        public void Write(byte[] buffer, int count) => Write(buffer, 0, count);

        public void Write(byte[] buffer, int offset, int count)
        {
            if (count <= 0) return;
            Reserve(count);
            Array.Copy(buffer, offset, m_Buffer, m_Position, count);
            m_Position += count;
        }

        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            if (buffer == null || count == 0)
            {
                Write((ushort)0);
                return;
            }
            Write((ushort)count);
            Write(buffer, 0, count);
        }

        public void WriteBytesFull(byte[] buffer)
        {
            if (buffer == null)
            {
                Write((ushort)0);
                return;
            }
            Write((ushort)buffer.Length);
            Write(buffer, 0, buffer.Length);
        }

        public void Write(Vector2 value) { Write(value.x); Write(value.y); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Vector4 value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }


        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);

        public void Write(NetworkHash128 value)
        {
            for (int i = 0; i < 16; i++) Write(value[i]);
        }

        public void Write(MessageBase msg) => msg.Serialize(this);
    }
}
