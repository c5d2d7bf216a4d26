using System.Collections.Generic;
using System.IO;

// The project's replay record of the deformable terrain: the tiles modified since the last frame, each with its
// zone, its index in the zone and its vertex heights.
namespace TellaDor.Services.Replay
{
    public class ReplayDeformableMeshData
    {
        public int ZoneId { get; private set; }
        public int TileIndex { get; private set; }
        public float[] HeightsArray { get; set; }
        public bool Dirty { get; set; }

        public ReplayDeformableMeshData() { }

        public ReplayDeformableMeshData(int zoneId, int tileIndex, float[] heightsArray, bool dirty)
        {
            ZoneId = zoneId;
            TileIndex = tileIndex;
            HeightsArray = heightsArray;
            Dirty = dirty;
        }

        public void Read(BinaryReader reader)
        {
            ZoneId = reader.ReadInt32();
            TileIndex = reader.ReadInt32();
            Dirty = reader.ReadBoolean();
            int length = reader.ReadInt32();
            HeightsArray = new float[length];
            for (int i = 0; i < length; i++)
                HeightsArray[i] = reader.ReadSingle();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(ZoneId);
            writer.Write(TileIndex);
            writer.Write(Dirty);
            int length = HeightsArray == null ? 0 : HeightsArray.Length;
            writer.Write(length);
            for (int i = 0; i < length; i++)
                writer.Write(HeightsArray[i]);
        }

        public bool SameAs(ReplayDeformableMeshData other)
        {
            if (ObjectUtil.IsNull(other) || other.ZoneId != ZoneId || other.TileIndex != TileIndex || other.Dirty != Dirty)
                return false;
            if (other.HeightsArray == HeightsArray)
                return true;
            if (other.HeightsArray == null || HeightsArray == null || other.HeightsArray.Length != HeightsArray.Length)
                return false;
            for (int i = 0; i < HeightsArray.Length; i++)
            {
                if (!MathUtils.AreEquals(HeightsArray[i], other.HeightsArray[i]))
                    return false;
            }
            return true;
        }
    }

    // The tile count is written first as an int16 (ReplayDeformableMeshPlayer reads it before the tiles).
    public class ReplayMultipleDeformableMeshData : DataTypes.ReplayBaseData
    {
        public List<ReplayDeformableMeshData> Tiles { get; private set; }

        public ReplayMultipleDeformableMeshData()
        {
            Tiles = new List<ReplayDeformableMeshData>();
        }

        public ReplayMultipleDeformableMeshData(int length)
        {
            Tiles = new List<ReplayDeformableMeshData>(length);
            for (int i = 0; i < length; i++)
                Tiles.Add(new ReplayDeformableMeshData());
        }

        public ReplayMultipleDeformableMeshData(List<ReplayDeformableMeshData> tiles)
        {
            Tiles = new List<ReplayDeformableMeshData>(tiles);
        }

        public override void Read(BinaryReader reader)
        {
            foreach (ReplayDeformableMeshData tile in Tiles)
                tile.Read(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)Tiles.Count);
            foreach (ReplayDeformableMeshData tile in Tiles)
                tile.Write(writer);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayMultipleDeformableMeshData;
            if (ObjectUtil.IsNull(other) || other.Tiles.Count != Tiles.Count)
                return false;
            for (int i = 0; i < Tiles.Count; i++)
            {
                if (!Tiles[i].SameAs(other.Tiles[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNull(Tiles))
                return;
            Tiles.Clear();
        }
    }
}
