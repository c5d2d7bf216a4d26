/*
 * Holds one Unity Color as a replay data entry. It reads and writes the color through
 * BinaryStreamUtils and compares two entries channel by channel.
 */
using UnityEngine;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayColorData : ReplayBaseData
    {
        public Color Value;

        public ReplayColorData() { }

        public ReplayColorData(Color value){
            Value = value;
        }

        /// <summary>
        /// Read must consume exactly what Write produces, so that the data that follows in the
        /// stream stays aligned.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            Value = BinaryStreamUtils.ReadColor(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            BinaryStreamUtils.Write(writer, Value);
        }

        /// <summary>
        /// Compares red, green, blue and alpha with MathUtils.AreEquals and returns false at the
        /// first channel that differs. The argument is cast with as.
        /// </summary>
        public override bool Equals(object obj)
        {
            var comparer = obj as ReplayColorData;

            // Red
            if (!MathUtils.AreEquals(comparer.Value.r, Value.r))
                return false;

            // Green
            if (!MathUtils.AreEquals(comparer.Value.g, Value.g))
                return false;

            // Blue
            if (!MathUtils.AreEquals(comparer.Value.b, Value.b))
                return false;

            // Alpha
            if (!MathUtils.AreEquals(comparer.Value.a, Value.a))
                return false;

            return true;
        }

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

        public override void Clear()
        {
            
        }
    }
}
