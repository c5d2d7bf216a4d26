/*
 * Holds the per-scene settings of a simulator scene as Unity-serialized public fields: an
 * infraction filter, the ground materials that count as allowed, a traffic spawner, the scene's
 * radius, camera settings and vertical bounds. The two [Serializable] helper classes below nest
 * into the component, so the Inspector shows their fields inline.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor
{
    public partial class SceneryData : MonoBehaviour
    {
        public TellaDor.Services.Infraction.InfractionFilter InfractionFilter;

        public PhysicMaterial[] allowedGrounds;

        public SMKTrafficSpawner trafficSpawner;

        [Tooltip("Half of the upper side of the scene.")]
        public float SceneryRadius;

        public CameraSceneryData cameraSceneryData;

        public SceneryHeight Height;

        public bool IsForestScene;

        public SceneryData()
        {
            // Runs each time Unity constructs the component object and places unusedAssetsPosition
            // at 5000 on every axis.
            unusedAssetsPosition = new Vector3(5000f, 5000f, 5000f);
        }
    }
    [System.Serializable]
    public class CameraSceneryData
    {
        /// <summary>
        /// One LogicCameraSetting per camera mode, each set separately per scene.
        /// </summary>
        public LogicCameraSetting SimulationCameraSetting;
        public LogicCameraSetting SimulationExternalCameraSetting;
        public LogicCameraSetting PICameraSetting;
        public LogicCameraSetting POCameraSetting;
        public LogicCameraSetting PIReplayDrivingCameraSetting;
        public LogicCameraSetting POReplayDrivingCameraSetting;
        public LogicCameraSetting VRCameraSetting;
        public LogicCameraSetting PassengerCameraSetting;
    }
    [System.Serializable]
    public class SceneryHeight
    {
        /// <summary>
        /// The default bounds span 110 units, centred on zero; values saved with the scene replace
        /// them.
        /// </summary>
        public float min = -55;
        public float max = 55f;
    }
}
