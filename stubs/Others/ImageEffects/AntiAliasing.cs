// Stand-in for the camera anti-aliasing effects (CTAA, SMAA, Playdead's temporal reprojection: FrustumJitter, VelocityBuffer,
// TemporalReprojection): components whose modes the performance debugger lists. Nothing is rendered.
using UnityEngine;

public class CTAA_PC : MonoBehaviour { }

namespace Smaa
{
    public enum HDRMode { Auto, On, Off }
    public enum QualityPreset { Low, Medium, High, Ultra, Custom }
    public enum EdgeDetectionMethod { Luma, Color, Depth }

    public class SMAA : MonoBehaviour
    {
        public HDRMode Hdr = HDRMode.Auto;
        public QualityPreset Quality = QualityPreset.High;
        public EdgeDetectionMethod DetectionMethod = EdgeDetectionMethod.Luma;
    }
}

public class FrustumJitter : MonoBehaviour
{
    public enum Pattern { Still, Uniform2, Uniform4, Halton_2_3_x8, Halton_2_3_x16 }

    public Pattern pattern = Pattern.Halton_2_3_x16;
    public float patternScale = 1f;
}

public class VelocityBuffer : MonoBehaviour
{
    public enum NeighborMaxSupport { TileSize10, TileSize20, TileSize40 }

    public NeighborMaxSupport neighborMaxSupport = NeighborMaxSupport.TileSize20;
}

public class TemporalReprojection : MonoBehaviour
{
    public enum Neighborhood { MinMax3x3, MinMax3x3Rounded, MinMax4TapVarying }

    public Neighborhood neighborhood = Neighborhood.MinMax3x3Rounded;
    public bool unjitterColorSamples = true;
    public bool unjitterNeighborhood;
    public bool unjitterReprojection;
}
