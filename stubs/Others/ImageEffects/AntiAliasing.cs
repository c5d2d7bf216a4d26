// Stand-in for the camera anti-aliasing effects (CTAA, SMAA, Playdead's temporal reprojection: FrustumJitter, VelocityBuffer,
// TemporalReprojection): components holding the settings the performance debugger sets. Nothing is rendered.
using UnityEngine;

public class CTAA_PC : MonoBehaviour
{
    public int temporalStability = 6;
    public float HDRResponse = 1.2f;
    public float sharpness = 10f;
    public float adaptiveSharpness = 0.2f;
    public float temporalJitterScale = 0.475f;
    public float microShimmerReduction = 3f;
    public float staticStabilityPower = 0.5f;
    public bool antiShimmerMode;
}

namespace Smaa
{
    public enum HDRMode { Auto, On, Off }
    public enum QualityPreset { Low, Medium, High, Ultra, Custom }
    public enum EdgeDetectionMethod { Luma, Color, Depth }

    public class SMAA : MonoBehaviour
    {
        public HDRMode hdrMode = HDRMode.Auto;
        public QualityPreset qualityPreset = QualityPreset.High;
        public EdgeDetectionMethod edgeDetection = EdgeDetectionMethod.Luma;
    }
}

public class FrustumJitter : MonoBehaviour
{
    public enum Pattern { Still, Uniform2, Uniform4, Halton_2_3_x8, Halton_2_3_x16 }

    public Pattern pattern = Pattern.Halton_2_3_x16;
    public float searchScale = 1f;
}

public class VelocityBuffer : MonoBehaviour
{
    public enum NeighborMaxSupport { TileSize10, TileSize20, TileSize40 }

    public NeighborMaxSupport neighborhoodMaxSupport = NeighborMaxSupport.TileSize20;
}

public class TemporalReprojection : MonoBehaviour
{
    public enum Neighborhood { MinMax3x3, MinMax3x3Rounded, MinMax4TapVarying }

    public Neighborhood neighborhood = Neighborhood.MinMax3x3Rounded;
    public bool unjitterColorSample = true;
    public bool unjitterNeighborhood;
    public bool unjitteredReprojection;
    public bool YCoCgColorSpace = true;
    public bool clipping = true;
    public bool dilation = true;
    public bool motionBlurring = true;
}
