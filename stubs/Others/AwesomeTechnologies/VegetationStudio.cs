// Stand-in for Vegetation Studio Pro (AwesomeTechnologies): the manager, the vegetation systems with their distance, density and
// snow settings, cells, and the baked (persistent) vegetation storage. Nothing is drawn: the settings are held, cells count
// their spawns and material refreshes are counted, so callers can read back what they set.
using System.Collections.Generic;
using UnityEngine;
using AwesomeTechnologies.VegetationSystem;

namespace AwesomeTechnologies.VegetationStudio
{
    public class VegetationStudioManager : MonoBehaviour
    {
        public static VegetationStudioManager Instance { get; set; }

        public List<VegetationSystemPro> VegetationSystemList = new List<VegetationSystemPro>();

        // Cameras the vegetation is drawn for, and the sun used for its lighting.
        static readonly List<Camera> cameras = new List<Camera>();
        static Light sunDirectionalLight;

        public static void AddCamera(Camera camera)
        {
            if (camera != null && !cameras.Contains(camera)) cameras.Add(camera);
        }

        public static void RemoveCamera(Camera camera) => cameras.Remove(camera);

        public static void SetSunDirectionalLight(Light light) => sunDirectionalLight = light;

        // The manager registers itself when it is enabled, as the scene object does.
        public void OnEnable()
        {
            Instance = this;
        }

        public void OnDisable()
        {
            if (Instance == this) Instance = null;
        }
    }
}

namespace AwesomeTechnologies.VegetationSystem
{
    public class VegetationSettings
    {
        public float PlantDistance = 100f;
        public float AdditionalTreeMeshDistance = 200f;
        public float AdditionalBillboardDistance = 1000f;
        public float TreeDensity = 1f;
        public float PlantDensity = 1f;
        public float GrassDensity = 1f;
    }

    public class EnvironmentSettings
    {
        public float SnowAmount;
    }

    public class VegetationCell
    {
        public int SpawnCount;
    }

    public class VegetationSystemPro : MonoBehaviour
    {
        public VegetationSettings VegetationSettings = new VegetationSettings();
        public EnvironmentSettings EnvironmentSettings = new EnvironmentSettings();
        public List<VegetationCell> VegetationCellList = new List<VegetationCell>();
        // The wind zone that moves the vegetation.
        public WindZone SelectedWindZone;
        public int MaterialRefreshCount;

        public void RefreshMaterials() => MaterialRefreshCount++;

        public void SpawnVegetationCell(VegetationCell cell) => cell.SpawnCount++;
    }
}

namespace AwesomeTechnologies.Vegetation.PersistentStorage
{
    public class PersistentVegetationStoragePackage : ScriptableObject { }

    public class PersistentVegetationStorage : MonoBehaviour
    {
        public PersistentVegetationStoragePackage PersistentVegetationStoragePackage;

        public void SetPersistentVegetationStoragePackage(PersistentVegetationStoragePackage package)
        {
            PersistentVegetationStoragePackage = package;
        }
    }
}
