using System;
using TellaDor.Services.SceneryService;
using UnityEngine;

// The project's environment bridges: each one carries the environment service's time of day and weather to one
// rendering system (Enviro sky, shadows, post-processing, scene objects). A bridge reads its scenery setting once the
// scenery service is ready and tells the service when it can take changes.
namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentBridgeManager : IDisposable
    {
        bool IsBridgeReady { get; }
        event Action<IEnvironmentBridgeManager> OnBridgeReady;
        Transform TransformParent { get; set; }
        void Apply(EnvironmentParams.TDaytime daytime);
        void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity);
    }

    public abstract class EnvironmentBridgeManager : IEnvironmentBridgeManager
    {
        protected ISceneryService _sceneryService;

        public bool IsBridgeReady { get; private set; }
        public event Action<IEnvironmentBridgeManager> OnBridgeReady;
        public Transform TransformParent { get; set; }

        protected EnvironmentBridgeManager(ISceneryService sceneryService)
        {
            _sceneryService = sceneryService;
            if (_sceneryService == null)
                return;

            if (_sceneryService.IsServiceReady)
                OnSceneryServiceReady(_sceneryService);
            else
                _sceneryService.OnServiceReady += HandleSceneryServiceReady;
        }

        private void HandleSceneryServiceReady(IService service)
        {
            _sceneryService.OnServiceReady -= HandleSceneryServiceReady;
            OnSceneryServiceReady(service);
        }

        protected virtual void OnSceneryServiceReady(IService service)
        {
        }

        protected void SendBridgeReady()
        {
            IsBridgeReady = true;
            OnBridgeReady?.Invoke(this);
        }

        public virtual void Apply(EnvironmentParams.TDaytime daytime)
        {
        }

        public virtual void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
        }

        public virtual void Dispose()
        {
            if (_sceneryService != null)
                _sceneryService.OnServiceReady -= HandleSceneryServiceReady;
        }
    }
}
