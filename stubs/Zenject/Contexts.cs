// Stand-in for Zenject: installers, the project and scene contexts, the scene loader and the runner that drives
// IInitializable / ITickable / IDisposable from the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    // A component whose InstallBindings adds bindings to the container of the context it is given to.
    public class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }

        public virtual void InstallBindings()
        {
        }
    }

    // A prefab's own context: its part of the hierarchy is injected from a sub-container that its ZenjectBindings and
    // installers fill.
    public class GameObjectContext : MonoBehaviour
    {
    }

    // A prefab's component that binds the components it lists in the container of the context that holds it.
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes { Self, AllInterfaces, AllInterfacesAndSelf }

        public Component[] _components;
        public BindTypes _bindType;

        internal void Bind(DiContainer container)
        {
            foreach (Component c in _components)
            {
                var contracts = new System.Collections.Generic.List<System.Type>();
                if (_bindType != BindTypes.Self) contracts.AddRange(c.GetType().GetInterfaces());
                if (_bindType != BindTypes.AllInterfaces) contracts.Add(c.GetType());
                container.Bind(contracts.ToArray()).Instance(c);
            }
        }
    }

    // Holds a container and the installers that fill it. The start program adds the installer components to
    // Installers (in the order a scene would list them) and calls Run().
    public abstract class Context : MonoBehaviour
    {
        private DiContainer container;

        public List<MonoInstaller> Installers { get; } = new List<MonoInstaller>();

        public bool HasRun { get; private set; }

        public DiContainer Container => container ?? (container = MakeContainer());

        protected abstract DiContainer MakeContainer();

        // The MonoBehaviours the context injects once its bindings are installed.
        protected abstract IEnumerable<MonoBehaviour> ObjectsToInject();

        public void Run()
        {
            if (HasRun) throw new ZenjectException(GetType().Name + " '" + name + "' was already run");
            HasRun = true;
            DiContainer c = Container;

            List<MonoBehaviour> toInject = ObjectsToInject()
                .Where(mb => mb != null && !(mb is MonoInstaller) && !(mb is Context) && !(mb is ContextRunner))
                .Where(mb => mb.GetComponentInParent<ContextRunner>(true) == null) // objects of a running context (sub-containers) are theirs
                .ToList();

            if (this is SceneContext) SceneContext.ExtraBindingsInstallMethod?.Invoke(c);
            foreach (MonoInstaller installer in Installers)
            {
                if (installer == null) throw new ZenjectException("A null installer was given to " + GetType().Name);
                c.Inject(installer);
                installer.Container = c;
                // Unity logs what an installer throws; the stand-in then goes on with the next installer, so that the
                // rest of the scene can still be followed (Zenject would leave the whole context unbuilt).
                try { installer.InstallBindings(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            if (this is SceneContext)
            {
                SceneContext.ExtraPostInstallMethod?.Invoke(c);
                SceneContext.ExtraBindingsInstallMethod = SceneContext.ExtraPostInstallMethod = null;
            }
            foreach (MonoBehaviour mb in toInject) c.Inject(mb);

            ContextRunner runner = gameObject.GetComponent<ContextRunner>() ?? gameObject.AddComponent<ContextRunner>();
            runner.Run(c);
        }
    }

    // The global context, made once and kept across scenes; its container is the parent of every scene's container.
    public class ProjectContext : Context
    {
        private static ProjectContext instance;

        public static bool HasInstance => instance != null;

        public static ProjectContext Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("ProjectContext");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ProjectContext>();
                }
                return instance;
            }
        }

        protected override DiContainer MakeContainer()
        {
            var c = new DiContainer();
            c.DefaultParent = transform; // what it creates lives under it, so it survives scene changes
            c.Bind<ZenjectSceneLoader>().AsSingle();
            return c;
        }

        // The project context's own objects (the installers' GameObjects the start program put under it).
        protected override IEnumerable<MonoBehaviour> ObjectsToInject() => GetComponentsInChildren<MonoBehaviour>(true);

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }

    // One per scene: a child container of the project's; injects the live components of its scene at Run().
    public class SceneContext : Context
    {
        // Bindings the next scene context to run adds before and after its installers' (then cleared).
        public static Action<DiContainer> ExtraBindingsInstallMethod;
        public static Action<DiContainer> ExtraPostInstallMethod;

        protected override DiContainer MakeContainer()
        {
            ProjectContext project = ProjectContext.Instance;
            if (!project.HasRun) project.Run();
            var c = new DiContainer(project.Container);
            c.DefaultParent = null; // scene objects stay at the root of the scene
            return c;
        }

        protected override IEnumerable<MonoBehaviour> ObjectsToInject()
        {
            Scene scene = gameObject.scene;
            if (!scene.IsValid()) return GetComponentsInChildren<MonoBehaviour>(true);
            return scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true));
        }
    }

    // Loads scenes; the start program runs the loaded scene's SceneContext (bound in the project context).
    public class ZenjectSceneLoader
    {
        public void LoadScene(string sceneName) => SceneManager.LoadScene(sceneName, LoadSceneMode.Single);

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadMode)
            => SceneManager.LoadSceneAsync(sceneName, loadMode);
    }

    // Put on a context's GameObject: calls Initialize once the bindings are done, Tick each Update,
    // and Dispose (in reverse order) when the context's object is destroyed.
    public sealed class ContextRunner : MonoBehaviour
    {
        private DiContainer container;
        private List<ITickable> tickables = new List<ITickable>();
        private List<IDisposable> disposables = new List<IDisposable>();
        private bool disposed;

        internal void Run(DiContainer c)
        {
            if (container != null) throw new ZenjectException("The context runner of '" + name + "' was already started");
            container = c;
            c.FinishInstall();
            foreach (IInitializable i in c.ResolveLocal<IInitializable>()) i.Initialize();
            tickables = c.ResolveLocal<ITickable>();
            disposables = c.ResolveLocal<IDisposable>();
        }

        private void Update()
        {
            foreach (ITickable t in tickables.ToArray()) t.Tick();
        }

        private void OnDestroy()
        {
            if (disposed) return;
            disposed = true;
            for (int i = disposables.Count - 1; i >= 0; i--) disposables[i].Dispose();
        }
    }
}
