// Stand-in for Unity (UnityEngine.Networking, legacy UNet): network object ids, asset ids and message type numbers.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        private readonly uint m_Value;

        public NetworkInstanceId(uint value) { m_Value = value; }

        public uint Value => m_Value;

        public bool IsEmpty() => m_Value == 0;

        public static NetworkInstanceId Invalid => new NetworkInstanceId(uint.MaxValue);

        internal static NetworkInstanceId Zero => new NetworkInstanceId(0);

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) => c1.m_Value == c2.m_Value;
        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) => c1.m_Value != c2.m_Value;

        public bool Equals(NetworkInstanceId other) => m_Value == other.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId other && Equals(other);
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
    }

    // 16 bytes naming a spawnable prefab; written as 32 hex digits.
    [Serializable]
    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        public byte i0, i1, i2, i3, i4, i5, i6, i7, i8, i9, i10, i11, i12, i13, i14, i15;

        internal byte this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return i0; case 1: return i1; case 2: return i2; case 3: return i3;
                    case 4: return i4; case 5: return i5; case 6: return i6; case 7: return i7;
                    case 8: return i8; case 9: return i9; case 10: return i10; case 11: return i11;
                    case 12: return i12; case 13: return i13; case 14: return i14; default: return i15;
                }
            }
            set
            {
                switch (index)
                {
                    case 0: i0 = value; break; case 1: i1 = value; break; case 2: i2 = value; break; case 3: i3 = value; break;
                    case 4: i4 = value; break; case 5: i5 = value; break; case 6: i6 = value; break; case 7: i7 = value; break;
                    case 8: i8 = value; break; case 9: i9 = value; break; case 10: i10 = value; break; case 11: i11 = value; break;
                    case 12: i12 = value; break; case 13: i13 = value; break; case 14: i14 = value; break; default: i15 = value; break;
                }
            }
        }

        public void Reset() { this = default(NetworkHash128); }

        public bool IsValid()
        {
            for (int i = 0; i < 16; i++) if (this[i] != 0) return true;
            return false;
        }

        public static NetworkHash128 Parse(string text)
        {
            NetworkHash128 hash = default(NetworkHash128);
            if (string.IsNullOrEmpty(text)) return hash;
            for (int i = 0; i < 16 && i * 2 < text.Length; i++)
            {
                int hi = HexValue(text[i * 2]);
                int lo = i * 2 + 1 < text.Length ? HexValue(text[i * 2 + 1]) : 0;
                hash[i] = (byte)((hi << 4) | lo);
            }
            return hash;
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return 0;
        }

        // A stable id for a prefab that was never given one: the MD5 of its name.
        internal static NetworkHash128 FromName(string name)
        {
            byte[] digest = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(name ?? string.Empty));
            NetworkHash128 hash = default(NetworkHash128);
            for (int i = 0; i < 16; i++) hash[i] = digest[i];
            return hash;
        }

        public bool Equals(NetworkHash128 other)
        {
            for (int i = 0; i < 16; i++) if (this[i] != other[i]) return false;
            return true;
        }

        public override bool Equals(object obj) => obj is NetworkHash128 other && Equals(other);

        public override int GetHashCode()
        {
            int h = 17;
            for (int i = 0; i < 16; i++) h = h * 31 + this[i];
            return h;
        }

        public static bool operator ==(NetworkHash128 a, NetworkHash128 b) => a.Equals(b);
        public static bool operator !=(NetworkHash128 a, NetworkHash128 b) => !a.Equals(b);

        public override string ToString()
        {
            var sb = new StringBuilder(32);
            for (int i = 0; i < 16; i++) sb.Append(this[i].ToString("x2"));
            return sb.ToString();
        }
    }

    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Owner = 4;
        public const short Command = 5;
        public const short LocalClientAuthority = 15;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
        public const short Ready = 35;
        public const short NotReady = 36;
        public const short AddPlayer = 37;
        public const short RemovePlayer = 38;
        public const short Scene = 39;
        public const short Highest = 47;
    }
}
