/*
 * Injects dependencies into scene objects and then reports the plugin as initialized before
 * Initialize returns. It collects each GameObject whose MultiTag carries the SceneInjectable tag
 * and each GameObject with a culling behaviour, then injects each one through the container.
 * Dispose only reports disposal.
 */
using Perception;
using System.Collections.Generic;
using System.Linq;
using Core.CullingSystem.Behaviours;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class SceneInjectPlugin : BaseOrchestratorPlugin, ISceneInjectPlugin
    {
        [Inject]
        private DiContainer container;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            IEnumerable<GameObject> iInjectables = GetInjectables();
            foreach (GameObject iGo in iInjectables)
            {
                container.InjectGameObject(iGo, true);
            }
            Initialized();
        }

        IEnumerable<GameObject> GetInjectables()
        {
            IEnumerable<GameObject> iObjectsToInject = UnityEngine.Object.FindObjectsOfType<MultiTag>().Where(multitag => multitag.ContainsTag(Tags.SceneInjectable)
                                ).Select(multiTag => multiTag.gameObject);
            IEnumerable<GameObject> iCullingObjects = UnityEngine.Object.FindObjectsOfType<BaseCullingBehaviour>().Select(culling => culling.gameObject);
            // Union drops duplicates, so an object that is both tagged and culled is injected
            // once.
            return iObjectsToInject.Union(iCullingObjects);  
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
