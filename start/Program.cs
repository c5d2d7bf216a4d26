// The start: does what Unity and the simulator's scenes would do, and no more. It makes the project context with
// the global installers, the starting scene, and, when LoadSimScene asks for it, the SimulationScene; then runs the
// player loop. Installers and scene components are named by type, as a scene file names them: one that is not in
// the build is reported and skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Zenject;

namespace Start
{
    public static class Program
    {
        static readonly string[] GlobalInstallers =
            { "GlobalPriorityInstaller", "GlobalInstaller", "GlobalServicesInstaller", "GlobalInputInstaller", "GlobalOutputInstaller" };
        // Unity's build settings: the scenes by build index.
        static readonly string[] BuildScenes = { "StartingScene", "SimulationScene" };
        static readonly string[] StartingSceneInstallers = { "StartingSceneInstaller" };
        static readonly string[] StartingSceneComponents = { "LoadSimScene", "PerformanceDebuggerManager" };
        static readonly string[] SimulationSceneInstallers =
        {
            "SimulationSceneInstaller", "DataBusInstaller", "MiniMapServiceInstaller", "InfractionInstaller", "PassengersSceneInstaller",
            "VehicleInstaller", "VehicleAdditionalComponentsInstaller", "EnvironmentInstaller", "AWSCameraInstaller", "VegetationInstaller",
            "TelemetryInstaller", "StatisticInstaller"
        };
        static readonly string[] TrainingManagerInstallers = { "TrainingManagerSceneInstaller", "TrainingManagerCameraInstaller" };
        static readonly string[] SimulationSceneComponents = { "OrchestratorHelper", "ScenePerformanceDebugger" };

        // The program's components by class name, as a scene names its scripts.
        static readonly Dictionary<string, Type> Components = Assembly.Load("Program").GetTypes()
            .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        public static int Main(string[] args)
        {
            int frames = int.MaxValue;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            Boot(data ?? FindDataFolder());
            int ran = Player.Run(frames);
            Console.WriteLine("[Start] ran " + ran + " frames");
            return 0;
        }

        // Points the player at the shipped configuration, makes the project context and the starting scene.
        public static void Boot(string dataFolder)
        {
            Player.DataPath = dataFolder;
            Player.SceneLoader = LoadScene;
            Player.BuildScenes = BuildScenes;
            Player.CallOnGUI = true; // as Unity, which sends OnGUI every frame
            ProjectContext project = ProjectContext.Instance;
            AddInstallers(project, GlobalInstallers);
            project.Run();
            MakeScene("StartingScene", LoadSceneMode.Single, StartingSceneInstallers, StartingSceneComponents);
        }

        static void LoadScene(SceneLoadRequest request)
        {
            if (request.Name != "SimulationScene")
            {
                Console.WriteLine("[Start] scene " + request.Name + " has no objects here");
                Player.ReportSceneLoaded(request.Name, request.BuildIndex, request.Mode);
                return;
            }
            string[] installers = IsTrainingManager() ? SimulationSceneInstallers.Concat(TrainingManagerInstallers).ToArray() : SimulationSceneInstallers;
            MakeScene(request.Name, request.Mode, installers, SimulationSceneComponents);
        }

        static void MakeScene(string name, LoadSceneMode mode, string[] installers, string[] components)
        {
            var contextObject = new GameObject("SceneContext");
            SceneContext context = contextObject.AddComponent<SceneContext>();
            AddInstallers(context, installers);
            foreach (Type type in Types(components)) new GameObject(type.Name).AddComponent(type);
            Player.ReportSceneLoaded(name, -1, mode);
            Console.WriteLine("[Start] scene " + name + " loaded");
            context.Run();
        }

        static void AddInstallers(Context context, string[] names)
        {
            foreach (Type type in Types(names))
            {
                var installer = (MonoInstaller)context.gameObject.AddComponent(type);
                FillPrefabFields(installer);
                context.Installers.Add(installer);
            }
        }

        // Prefabs and assets are the engine's: an installer's inspector fields that name a prefab, a prefab's component or a
        // ScriptableObject get blank placeholders named after the field, in its settings classes too.
        static void FillPrefabFields(object holder)
        {
            for (Type t = holder.GetType(); t != null && t != typeof(MonoInstaller) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool inspector = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (!inspector || field.FieldType.IsAbstract) continue;
                    object value = field.GetValue(holder);
                    if (value == null && field.FieldType == typeof(GameObject))
                        field.SetValue(holder, Resources.Load<GameObject>(field.Name));
                    else if (value == null && typeof(Component).IsAssignableFrom(field.FieldType))
                    {
                        // the shipped "<field>_<Type>" prefab's component; a settings class gets it added to a blank one, an installer does not
                        GameObject prefab = Resources.Load<GameObject>(field.Name + "_" + field.FieldType.Name);
                        Component component = prefab.GetComponent(field.FieldType);
                        field.SetValue(holder, component != null || holder is MonoInstaller ? component : prefab.AddComponent(field.FieldType));
                    }
                    else if (value == null && typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
                        field.SetValue(holder, Resources.Load(field.Name, field.FieldType));
                    else if (value != null && field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && !(value is UnityEngine.Object))
                        FillPrefabFields(value);
                }
            }
        }

        static Type[] Types(string[] names)
        {
            return names.Select(n =>
            {
                if (!Components.TryGetValue(n, out Type type)) Console.WriteLine("[Start] " + n + " is not in the build yet: skipped");
                return type;
            }).Where(t => t != null).ToArray();
        }

        // The mode GlobalInstaller chose, read from the statics every installer shares.
        static bool IsTrainingManager() => JALTALORMonoInstaller.SimMode?.IsTrainingManagerMode() == true;

        // As in a Unity build: the data folder sits in the build's folder, and the asset bundles beside that (../../).
        const string DataFolder = "data/Build/Program_Data";

        static string FindDataFolder()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, DataFolder, "configuration"))) return Path.Combine(dir.FullName, DataFolder);
            return Path.Combine(Directory.GetCurrentDirectory(), DataFolder);
        }
    }
}
