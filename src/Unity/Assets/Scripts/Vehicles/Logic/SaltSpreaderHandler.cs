/*
 * Plays and tints a snow plow's salt spreader particles to follow the spreader's on/off state and
 * input. Injection stores the services, joins scene initialization and hooks vehicle spawn events.
 * Init must supply the plow, which collects the child particle systems and listens for status
 * changes. InitializeInScene applies the environment configuration to particles that carry one.
 * When the spreader is switched on, a coroutine refreshes the particle alpha every second until
 * the off branch clears _isOn. FinalizeInScene removes the subscriptions and releases the particle
 * array.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class SaltSpreaderHandler : MonoBehaviour, IInitializeInScene, IFinalizeInScene, ISaltSpreaderHandler
    {
        private ICoroutineService _coroutineService;
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;

        private ISnowPlow _snowPlow;
        
        private ParticleSystem[] _particleSystems;
        private ISaltSpreader _saltSpreader;
        private bool _isOn;

        [Inject]
        private void Inject(IOrchestrator o, ICoroutineService coroutineService, IEnvironmentService environmentService, IVehicleService vehicleService)
        {
            _coroutineService = coroutineService;
            _environmentService = environmentService;
            _vehicleService = vehicleService;

            SubscribeToFlow(o);
            // If the service is not ready yet, this waits for OnServiceReady. That event passes
            // the service, which makes SubscriptionToSpawn remove itself.
            if (vehicleService.IsServiceReady) SubscriptionToSpawn();
            else vehicleService.OnServiceReady += SubscriptionToSpawn; 
        }

        public void Init(ISnowPlow snowPlow)
        {
            _snowPlow = snowPlow;
            _saltSpreader = snowPlow.SaltSpreader;
            // GetComponentsInChildren also returns a ParticleSystem on this GameObject itself, and
            // skips inactive children by default.
            _particleSystems = gameObject.transform.GetComponentsInChildren<ParticleSystem>();
            _saltSpreader.OnChangeSaltSpreaderStatus += OnChangeSaltSpreaderStatus;
        }

        public void InitializeInScene()
        {
            // Does nothing if Init has not run yet, because the array is still null then.
            if (_particleSystems != null)
            {
                foreach (var particle in _particleSystems)
                {
                    if (particle == null)
                    {
                        continue;
                    }

                    ParticleSystemEnvironmentConfiguration pSEnvConfig = particle.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
                    if (pSEnvConfig != null && _environmentService != null)
                    {
                        // Applies the current configuration now and subscribes for later changes;
                        // FinalizeInScene removes the same handler.
                        pSEnvConfig.OnEnvConfiguration(_environmentService.EnvironmentConfig);
                        _environmentService.OnEnvConfiguration += pSEnvConfig.OnEnvConfiguration;
                    }
                }
            }
        }
        
        private void OnChangeSaltSpreaderStatus()
        {
            if (_saltSpreader.IsOn)
            {
                foreach (ParticleSystem particle in _particleSystems)
                {
                    particle.Play();
                }

                _coroutineService.StartCoroutine(this, UpdateParticleSystems());
            }
            else
            {
                foreach (ParticleSystem particle in _particleSystems)
                {
                    particle.Stop();
                }

                _coroutineService.StopCoroutine(this, UpdateParticleSystems());
                // Clearing the flag makes the loop in UpdateParticleSystems exit at its next
                // check, at most one second later.
                _isOn = false;
            }
        }
        
        private IEnumerator<float> UpdateParticleSystems()
        {
            // The flag is set when the coroutine first runs, and the first colour update waits one
            // frame.
            _isOn = true;
            yield return CoroutineUtils.WaitForTheNextFrame();

            while (_isOn)
            {
                foreach (var particle in _particleSystems)
                {
                    ParticleSystem.MainModule mainModule = particle.main;
                    Color c = mainModule.startColor.color;
                    // Only alpha is replaced, e.g. white with input 0.3 gives (1, 1, 1, 0.3). A
                    // start colour affects newly emitted particles only.
                    c = new Color(c.r, c.g, c.b, _saltSpreader.Input);
                    mainModule.startColor = c;
                }
                yield return CoroutineUtils.WaitForSeconds(1f);
            }
        }
        
        public void SubscribeToFlow(IOrchestrator orchestrator) =>
            orchestrator.SubscribeInitializeInScene(this);

        private void SubscriptionToSpawn(IService service = null)
        {
            // A null service means the call came straight from Inject, so there is no
            // OnServiceReady handler to remove.
            if (ObjectUtil.IsNotNull(service)) _vehicleService.OnServiceReady -= SubscriptionToSpawn;
            _vehicleService.OnCompletedSpawn += OnSpawn;
        }
        
        private void OnSpawn()
        {
            // After every completed spawn, the particles are brought back in line with the
            // spreader's current state.
            OnChangeSaltSpreaderStatus();
        }

        public void FinalizeInScene()
        {
            _vehicleService.OnCompletedSpawn -= OnSpawn;
            if (_particleSystems != null)
            {
                for (int i = 0; i < _particleSystems.Length; i++)
                {
                    ParticleSystem particle = _particleSystems[i];
                    ParticleSystemEnvironmentConfiguration pSEnvConfig = particle.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
                    if (pSEnvConfig != null)
                    {
                        _environmentService.OnEnvConfiguration -= pSEnvConfig.OnEnvConfiguration;
                    }
                }
            }
            // The spreader is set only by Init, so this handler is removed only if Init was
            // called.
            if(_saltSpreader.IsNotNull()) _saltSpreader.OnChangeSaltSpreaderStatus -= OnChangeSaltSpreaderStatus;
            _particleSystems = null;
            _coroutineService.StopCoroutine(this, UpdateParticleSystems());
            _isOn = false;
        }
    }
}
