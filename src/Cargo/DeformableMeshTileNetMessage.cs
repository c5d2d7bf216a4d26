using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>The new heights of a modified tile of a deformable ground zone, for the stations that mimic it.</summary>
    public class DeformableMeshTileNetMessage : BaseNetMessage
    {
        public int zoneId;
        public int tileIndex;
        public float[] heights = new float[0];

        public DeformableMeshTileNetMessage() { }

        public DeformableMeshTileNetMessage(int zoneId, int tileIndex, float[] heights)
        {
            this.zoneId = zoneId;
            this.tileIndex = tileIndex;
            this.heights = heights;
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(zoneId);
            writer.Write(tileIndex);
            writer.Write(heights.Length);
            for (int i = 0; i < heights.Length; i++)
                writer.Write(heights[i]);
        }

        public override void Deserialize(NetworkReader reader)
        {
            zoneId = reader.ReadInt32();
            tileIndex = reader.ReadInt32();
            heights = new float[reader.ReadInt32()];
            for (int i = 0; i < heights.Length; i++)
                heights[i] = reader.ReadSingle();
        }
    }
}
