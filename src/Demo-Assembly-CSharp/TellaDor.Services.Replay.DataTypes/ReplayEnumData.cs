/*
 * Stores an enum value as a 16-bit short. Write and ReadInt16 each move two bytes in the stream,
 * and equality compares only Value.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnumData : ReplayBaseData
    {
        public short Value { get; private set; }
        public ReplayEnumData() { }

        public ReplayEnumData(short enumValue)
        {
            Value = enumValue;
        }

        public ReplayEnumData(int enumValue)
        {
            // The unchecked cast keeps only the low 16 bits. For example, 70000 is stored as 4464
            // (70000 - 65536).
            Value = (short)enumValue;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            var comparer = obj as ReplayEnumData;
            if (comparer.Value != Value)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            
        }
    }
}
