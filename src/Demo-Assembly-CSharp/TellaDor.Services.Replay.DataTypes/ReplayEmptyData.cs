/*
 * A replay data entry with no payload. Reading and writing touch no bytes, Clear does nothing, and
 * Equals reports every comparison as equal.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes{
	public class ReplayEmptyData : ReplayBaseData
	{
        public override void Read(BinaryReader reader)
        {
           
        }

        public override void Write(BinaryWriter writer)
        {
           
        }

        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
             return base.GetHashCode ();
        }

        public override void Clear()
        {
            
        }
	}
}
