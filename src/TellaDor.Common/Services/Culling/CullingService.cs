/*
 * Creates the scene's culling manager from a prefab loaded out of Resources, starts culling on it,
 * and reports readiness to listeners. Finalizing stops culling on that same manager, so
 * InitializeInScene must run before FinalizeInScene.
 */
using System;
using Core.CullingSystem;
using UnityEngine;

namespace TellaDor.Services {

    public class CullingService : ICullingService {
        private CullingManager cullingManager;
        
        public string ServiceName { get; private set; }

        public bool IsServiceReady { get; private set; }
        
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
       
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            //Instantiate CullingManager
            GameObject gameObjectCullingManager = UnityEngine.Object.Instantiate(Resources.Load("CullingManager")) as GameObject;
            // Kept in the field so FinalizeInScene reaches the same instance that was started
            // here.
            cullingManager = gameObjectCullingManager.GetComponent<CullingManager>();
            cullingManager.InitializeCulling();

            // Readiness is set before the event fires, so a handler that checks IsServiceReady
            // already sees true.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
            cullingManager.FinalizeCulling();
        }

        public void OnExerciseEndInScene()
        {

        }
    }
}
