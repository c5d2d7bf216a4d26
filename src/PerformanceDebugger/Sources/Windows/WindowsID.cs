/*
 * Maps each debugger window identifier to the window class that implements it, and groups
 * identifiers under menu categories. A static constructor builds both tables once, before any
 * static member is used, so callers never need to initialise anything themselves. Lookups go
 * through GetTypeForId and GetIdsForCategory, while AllIds and AllCategories list every enum
 * value, including values that neither table holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class WindowsID
    {
        public enum Category
        {
            System,
            Settings,
            Services,
            Debug,
            Others,
            None
        }

        /// <summary>
        /// The explicit values run from 1 to 42 with no gaps, so AllIds returns them in that order.
        /// </summary>
        public enum Id
        {
            FPS = 1,
            Resolution = 2,
            SystemInfo = 3,
            QualitySettings = 4,
            RenderSettings = 5,
            Cameras = 6,
            CamerasPosition = 7,
            RearviewsPosition = 8,
            Rearviews = 9,
            LODGroups = 10,
            Shaders = 11,
            Vegetation = 12,
            VegetationLOD = 13,
            Bundle = 14,
            LoadedBundles = 15,
            Memory = 16,
            Materials = 17,
            Scenes = 18,
            Input = 19,
            VR = 20,
            Culling = 21,
            GlobalShaderVariables = 22,
            VRCalibration = 23,
            UserVehicle = 24,
            SelrozoDynamic = 25,
            Audio = 26,
            Babel = 27,
            Physics = 28,
            Help = 29,
            Save = 30,
            Terrain = 31,
            Traffic = 32,
            Environment = 33,
            Locution = 34,
            Registry = 35,
            VehicleDynamics = 36,
            PostProcessV2 = 37,
            Antialiasing = 38,
            Lights = 39,
            SpecialScreens = 40,
            RalleriaMaterials = 41,
            RalleriaSettings = 42
        }
        /// <summary>
        /// Holds 40 entries: Shaders and VegetationLOD have no window type.
        /// </summary>
        static private Dictionary<Id, Type> windows;
        /// <summary>
        /// Holds no key for Category.None. LODGroups, Shaders, VegetationLOD, VehicleDynamics and
        /// RalleriaMaterials sit in no category.
        /// </summary>
        static private Dictionary<Category, List<Id>> categories;

        /// <summary>
        /// Runs once, before the first access to any static member. If it throws, for example on a
        /// duplicate Add, every later use of the class fails with TypeInitializationException.
        /// </summary>
        static WindowsID()
        {
            FillDictionary();
        }

        static void FillDictionary()
        {
            // Fills the window table before the category table. The category table does not read
            // the window table, so the order does not matter.
            FillWindowsIds();
            // Each list keeps the order written here rather than enum order. For example, System
            // yields FPS, Memory, SystemInfo, Resolution, not 1, 16, 3, 2.
            categories = new Dictionary<Category, List<Id>>
            {
                { Category.System,  new List<Id>{ Id.FPS, Id.Memory, Id.SystemInfo, Id.Resolution } },
                { Category.Settings,  new List<Id>{ Id.QualitySettings, Id.RenderSettings } },
                { Category.Services,  new List<Id>{ Id.Bundle, Id.Audio, Id.Locution, Id.Rearviews, Id.RearviewsPosition, Id.Cameras, Id.CamerasPosition, Id.Culling, Id.Environment, Id.Vegetation, Id.Terrain, Id.UserVehicle, Id.Traffic, Id.VR, Id.Registry, Id.SpecialScreens, Id.Save} },
                { Category.Debug,  new List<Id>{ Id.Input, Id.Babel, Id.Scenes, Id.Physics, Id.LoadedBundles, Id.Materials, Id.GlobalShaderVariables, Id.Antialiasing, Id.PostProcessV2, Id.Lights, Id.Help } },
                { Category.Others, new List<Id>{ Id.VRCalibration, Id.SelrozoDynamic, Id.RalleriaSettings }}
            };
        }

        static void FillWindowsIds()
        {
            // Adding the same Id twice throws ArgumentException, so each Id may appear only once
            // below.
            windows = new Dictionary<Id, Type>();
            windows.Add(Id.FPS, typeof(FPSWindow));
            windows.Add(Id.Help, typeof(HelpWindow));
            windows.Add(Id.Resolution, typeof(ResolutionWindow));
            windows.Add(Id.SystemInfo, typeof(SystemInfoWindow));
            windows.Add(Id.QualitySettings, typeof(QualitySettingsWindow));
            windows.Add(Id.RenderSettings, typeof(RenderSettingsWindow));
            windows.Add(Id.Cameras, typeof(CamerasWindow));
            windows.Add(Id.CamerasPosition, typeof(CamerasPositionWindow));
            windows.Add(Id.Rearviews, typeof(RearviewsWindow));
            windows.Add(Id.RearviewsPosition, typeof(RearviewPositionsWindow));
            windows.Add(Id.LODGroups, typeof(LODGroupWindow));
            windows.Add(Id.Vegetation, typeof(VegetationWindow));
            windows.Add(Id.Terrain, typeof(TerrainWindow));
            windows.Add(Id.Bundle, typeof(BundleWindow));
            windows.Add(Id.LoadedBundles, typeof(LoadedBundleWindow));
            windows.Add(Id.Memory, typeof(MemoryWindow));
            windows.Add(Id.Scenes, typeof(ScenesWindow));
            windows.Add(Id.Input, typeof(InputWindow));
            windows.Add(Id.VR, typeof(VRWindow));
            windows.Add(Id.Culling, typeof(CullingWindow));
            windows.Add(Id.GlobalShaderVariables, typeof(GlobalShaderVariablesWindow));
            windows.Add(Id.VRCalibration, typeof(VRCalibrationWindow));
            windows.Add(Id.SelrozoDynamic, typeof(SelrozoDynamicsWindow));
            windows.Add(Id.UserVehicle, typeof(UserVehicleWindow));
            windows.Add(Id.Materials, typeof(MaterialsWindow));
            windows.Add(Id.Audio, typeof(AudioWindow));
            windows.Add(Id.Babel, typeof(BabelWindow));
            windows.Add(Id.Registry, typeof(RegistryWindow));
            windows.Add(Id.Traffic, typeof(TrafficWindow));
            windows.Add(Id.Environment, typeof(EnvironmentWindow));
            windows.Add(Id.Locution, typeof(LocutionWindow));
            windows.Add(Id.Save, typeof(SaveWindow));
            windows.Add(Id.VehicleDynamics, typeof(VehicleDynamicsWindow));
            windows.Add(Id.Physics, typeof(PhysicsWindow));
            windows.Add(Id.Antialiasing, typeof(AntialiasingWindow));
            windows.Add(Id.PostProcessV2, typeof(PostProcessV2Window));
            windows.Add(Id.Lights, typeof(LightsWindow));
            windows.Add(Id.SpecialScreens, typeof(SpecialScreenWindow));
            windows.Add(Id.RalleriaMaterials, typeof(RalleriaMaterialsWindow));
            windows.Add(Id.RalleriaSettings, typeof(RalleriaYBRSettingsWindow));
        }

        static public List<Id> AllIds()
        {
            // Enum.GetValues returns every Id sorted by value, including Shaders and
            // VegetationLOD, which GetTypeForId cannot resolve.
            return Enum.GetValues(typeof(Id)).Cast<Id>().ToList();
        }

        static public List<Category> AllCategories()
        {
            // Includes None, which has no entry in categories.
            return Enum.GetValues(typeof(Category)).Cast<Category>().ToList();
        }

        static public Type GetTypeForId(Id id)
        {
            // The indexer throws KeyNotFoundException for an Id without a window type, such as
            // Shaders.
            return windows[id];
        }

        static public List<Id> GetIdsForCategory(Category category)
        {
           // Returns the stored list itself rather than a copy, so a caller that changes it
           // changes the shared table. Category.None throws KeyNotFoundException.
           return categories[category];
        }
    }
}
