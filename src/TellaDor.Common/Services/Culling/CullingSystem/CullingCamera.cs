using UnityEngine;

// The project's culling camera: a camera the culling manager measures from, with its distance per level of detail
// taken either from a fixed list or from a culling distances asset.
namespace Core.CullingSystem
{
    public enum LodLevel { Invalid = -1, Level0, Level1, Level2, Level3, Level4, Level5, Level6 }

    public class CullingCamera : MonoBehaviour
    {
        public enum OverrideDistance { Fixed, Scriptable }

        public float[] cullingDistances = new float[0];
        public CullingDistance cullingDistanceScriptable;
        public OverrideDistance overrideMode = OverrideDistance.Fixed;

        // A camera made after the culling started (the camera service's, the rearviews') is measured from too.
        private void OnEnable()
        {
            CullingManager manager = FindObjectOfType<CullingManager>();
            if (manager != null) manager.RestartCullingCameras();
        }

        public float GetDistance(LodLevel level)
        {
            float[] distances = overrideMode == OverrideDistance.Scriptable && cullingDistanceScriptable != null
                ? cullingDistanceScriptable.cullingDistances
                : cullingDistances;
            int index = (int)level;
            if (distances == null || distances.Length == 0 || index < 0)
                return float.PositiveInfinity;
            return distances[Mathf.Min(index, distances.Length - 1)];
        }
    }
}
