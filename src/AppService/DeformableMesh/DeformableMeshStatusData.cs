/// <summary>
/// Groups a zone id, a tile index and an array of height values.
/// </summary>
public class DeformableMeshStatusData
{
    ~DeformableMeshStatusData()
    {
        HeightsArray = null;
    }
    public int ZoneId;
    public int TileIndex;
    public float[] HeightsArray;
}
