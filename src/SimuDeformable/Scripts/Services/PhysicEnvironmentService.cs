/*
 * Sets up the physics side of the scene: ground materials, wind, adherence, weather-driven
 * friction and snow. Inject stores dependencies and registers with the orchestrator.
 * InitializeInScene(IExerciseConfiguration) then creates the ground material manager, collects its
 * physic materials and builds the wind manager. It remaps same-named materials on colliders and
 * scenery grounds, and marks the service ready. When the vehicle service becomes ready,
 * OnVehicleReady adds the adherence component and builds PhysicEnvironmentManager, which turns
 * environment modifiers into ground weather and asphalt swaps. It also gives the wind's
 * DragForceManager to each vehicle. FinalizeInScene unsubscribes, disposes the helpers and clears
 * the cached arrays.
 */
using TellaDor.Events;
using TellaDor.Services.EnvironmentService;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Log;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Servive that takes care of the current environment, mainly floor and wind.
    /// </summary>
    public partial class PhysicEnvironmentService : MonoService, IPhysicEnvironmentService, IInitializeInScene
    {
        private ExtendedGroundMaterialManager extendedGroundMaterialManager;
        private GroundFactory groundFactory;
        private IEnvironmentService environmentService;
        private IEnvironmentComponents envComponents;
        private IGlobalSceneryService _globalSceneryService;
        private IVehicleConfigurationParserService vehicleParser;
        private IVehicleService vehicleService;

        /// <summary>
        /// Snapshot of every collider found when the service initializes; it is used only for
        /// material remapping and is set to null in FinalizeInScene.
        /// </summary>
        private Collider[] allColliders;

        private TellaDor.Vehicles.UserVehiclePickup userVehicle;
        private ITransfer transfer;

        [SerializeField]
        private PhysicSnowManager snowManager;

        private PhysicWindManager windManager;
        private PhysicAdherenceManager adherenceManager;

        /// <summary>
        /// Physic materials reported by the ground manager at initialization; set to null in
        /// FinalizeInScene.
        /// </summary>
        public PhysicMaterial[] PhysicMaterialsAvailable { get; private set; }
        /// <summary>
        /// The DragForceManager component on the ground manager's object; OnVehicleReady passes
        /// this same instance to each vehicle's IDragForce.
        /// </summary>
        public DragForceManager WindManager { get; private set; }
        private PhysicEnvironmentManager environmentManager;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Zenject calls this with the scene's bindings; it only stores them and registers for
        /// InitializeInScene, so no scene work happens here.
        /// </summary>
        [Inject]
        public void Inject(GroundFactory groundFactory, IEnvironmentService environmentService, IGlobalSceneryService globalSceneryService, IVehicleConfigurationParserService vehicleParser, IEnvironmentComponents envComponents,
            IOrchestrator orchestrator, IVehicleService vehicleService)
        {
            this.groundFactory = groundFactory;
            this.environmentService = environmentService;
            _globalSceneryService = globalSceneryService;
            this.vehicleParser = vehicleParser;
            this.envComponents = envComponents;
            this.vehicleService = vehicleService;


            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            // This overload passes the environment components to the snow manager, while the
            // exercise overload calls snowManager.Init() with no arguments.
            snowManager.Init(envComponents);
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance reports a duplicate, the failure event is raised and nothing else
            // in this method runs.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, FailureType.InitializationFail, FailureLevel.Failed,
                        string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            snowManager.Init();

            // A new ground material manager is created on each initialization and then re-parented
            // under this service's transform.
            extendedGroundMaterialManager = groundFactory.Create();


            if (ObjectUtil.IsNotNull(extendedGroundMaterialManager))
            {
                // Subscribed only when a ground manager exists, because OnVehicleReady uses it,
                // and the wind manager built below, to set up adherence and weather.
                vehicleService.OnServiceReady += OnVehicleReady;
                TransformUtils.AddTransformTo(this.transform, "Environment");
                extendedGroundMaterialManager.transform.SetParent(this.transform);

                PhysicMaterialsAvailable = extendedGroundMaterialManager.GetExistentPhysicMaterials();

                SetWindSettings();

                GetAllColliders(); // Tiene que ejecutarse después de GetExistentPhysicMaterials().
                ChangePhysicsMaterialsWhenSceneLoadedFromBundle(allColliders);

                IsServiceReady = true;
                if (OnServiceReady != null)
                    OnServiceReady(this);
            }
            else
            {
                // On this path OnVehicleReady is never subscribed, windManager stays null and
                // IsServiceReady is not set to true.
                NotifyErrorGroundManagerNotFound();
            }
        }

        private void OnVehicleReady(IService service)
        {
            // The vehicle may lack a UserVehiclePickup; in that case no chains handler is
            // attached, and the adherence and wind setup below still runs.
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<TellaDor.Vehicles.UserVehiclePickup>();

            if (userVehicle != null)
            {
                transfer = userVehicle.Dynamics.GetInteriorComponent<ITransfer>();
                transfer.OnChains += OnChains;
            }

            // Created before SetEnvironmentSettings because PhysicEnvironmentManager receives this
            // instance in its constructor. It starts disabled.
            adherenceManager = this.gameObject.AddComponent<PhysicAdherenceManager>();
            adherenceManager.enabled = false;
            adherenceManager.Init(vehicleService);

            SetEnvironmentSettings();
            // Vehicles without an IDragForce component are skipped by the null-conditional call.
            foreach (var vehicle in vehicleService)
                vehicle.Dynamics.GetInteriorComponent<IDragForce>()?.SetDragForceManager(WindManager);
        }

        private void SetWindSettings()
        {
            DragForceManager _windManager = this.extendedGroundMaterialManager.GetComponent<DragForceManager>();
            WindManager = _windManager;
            // The constructor reads the wind space, direction and intensity from the vehicle
            // parser and subscribes to wind configuration events.
            windManager = new PhysicWindManager(_windManager, vehicleParser, environmentService);
        }

        private void SetEnvironmentSettings()
        {
            environmentManager = new PhysicEnvironmentManager(environmentService,envComponents, vehicleService, extendedGroundMaterialManager, adherenceManager);
        }

        public void SetWindDirection(WindDirection direction)
        {
            windManager.SetWindDirection(direction);
        }

        public string GetMenuKeyWindDirection(WindDirection direction)
        {
            return windManager.GetMenuKeyWindDirection(direction);
        }

        /// <summary>
        /// Add and remove go straight to windManager, so handlers can only be attached after
        /// SetWindSettings has created it.
        /// </summary>
        public event Action<WindDirection> OnChangeWindDirection
        {
            add { windManager.OnChangeWindDirection += value; }
            remove { windManager.OnChangeWindDirection -= value; }
        }

        public WindDirection CurrentWindDirection
        {
            get { return windManager.CurrentWindDirection; }
        }

        public void OnExerciseEndInScene()
        {
            // Only the ready flag is cleared here; unsubscribing and disposal happen in
            // FinalizeInScene.
            IsServiceReady = false;
        }

        /// <summary>
        /// This method solve the  incorrect reference physic material asigned by (right click -> PhysicMaterial -> create) and the auto generate of 6 physic material files into the bundles.
        /// It searches for physic material with the same name in the list of PhysicMaterialsAvailable and in the .cs list. 
        /// If the physic Material with the same name but different reference exists, replaces it with the correct one.
        /// </summary>
        /// <param name="colliders"></param>
        private void ChangePhysicsMaterialsWhenSceneLoadedFromBundle(Collider[] colliders)
        {
            // For each collider with a shared material, a material with the same name but a
            // different reference from the ground manager's list replaces it. For example, a
            // collider holding one instance named "Asphalt" is given the list's "Asphalt"
            // instance. Colliders with no material are skipped.
            if (IsSceneLoadedFromBundle())
            {
                var physicMaterials = extendedGroundMaterialManager.GroundMaterials.Select(gm => gm.physicMaterial).ToArray();
                foreach (var col in colliders)
                {
                    if (col.sharedMaterial != null)
                    {
                        col.sharedMaterial = ChangePhysicMaterialWithSameNameButDifferentHash(col.sharedMaterial, physicMaterials);
                    }
                }

                // The allowedGrounds array is rewritten in place, so whatever SceneryData returns
                // (assigned value or manager's current) keeps the swapped references.
                var groundPhysicMaterials = _globalSceneryService.SceneryData.allowedGrounds;
                for (int i = 0; i < groundPhysicMaterials.Length; i++)
                {
                    groundPhysicMaterials[i] = ChangePhysicMaterialWithSameNameButDifferentHash(groundPhysicMaterials[i], physicMaterials);
                }
            }
        }

        /// <summary>
        /// Returns the first non-null entry whose name equals the original's but whose reference
        /// differs. If the original already is the list's instance, or no name matches, the
        /// original is returned unchanged.
        /// </summary>
        private PhysicMaterial ChangePhysicMaterialWithSameNameButDifferentHash(PhysicMaterial original, PhysicMaterial[] physicMaterials)
        {
            for (int j = 0; j < physicMaterials.Length; j++)
            {
                var physicMaterial = physicMaterials[j];
                if (physicMaterial == null) continue;
                bool isSameMaterialButDifferentHash = original.name == physicMaterial.name && original != physicMaterial;
                if (isSameMaterialButDifferentHash)
                {
                    return physicMaterial;
                }
            }
            return original;
        }

        /// <summary>
        /// Returns the height of the snow in a position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public float GetSnowHeight(Vector3 position)
        {
            return snowManager.GetSnowHeight(position);
        }

        private void OnChains()
        {
            // Subscribed only when a UserVehiclePickup was found, so userVehicle is set whenever
            // this runs.
            extendedGroundMaterialManager.UpdateWeatherWithChains(userVehicle.activeChains);
        }

        private bool IsSceneLoadedFromBundle()
        {
            return true;
        }

        /// <summary>
        /// Informs that the GroundManager has not been found in the current scene
        /// </summary>
        private void NotifyErrorGroundManagerNotFound()
        {
            // Logged under the interface type name. The service is left not ready and reports a
            // WorldBuilt failure.
            string classname = typeof(IPhysicEnvironmentService).ToString();
            string message = "Ground Manager not found. All grounds will have the default behaviour";
            logger.LogError(classname, message);

            IsServiceReady = false;
            if (ObjectUtil.IsNotNull(OnServiceFailed))
                OnServiceFailed(this, FailureType.WorldBuilt, FailureLevel.Fail, message);
        }

        public void FinalizeInScene()
        {
            // windManager and environmentManager are null-checked because either may not exist:
            // the first only after a ground manager was found, the second only after the vehicle
            // became ready.
            vehicleService.OnServiceReady -= OnVehicleReady;
            if (transfer != null)
                transfer.OnChains -= OnChains;

            windManager?.Dispose();
            environmentManager?.Dispose();
            if (adherenceManager != null)
                Destroy(adherenceManager);

            allColliders = null;
            PhysicMaterialsAvailable = null;
        }

        private void GetAllColliders()
        {
            // Captures the loaded scene's colliders at this moment; colliders that appear later
            // are not remapped.
            allColliders = FindObjectsOfType<Collider>();
        }

        #region PhysicEnvironmentManager
        /// <summary>
        /// Lives from the vehicle-ready event until Dispose. It listens to environment modifiers
        /// and ceiling changes and pushes the resulting weather, asphalt material and adherence
        /// state to the ground and adherence managers.
        /// </summary>
        public class PhysicEnvironmentManager
        {
            private readonly IEnvironmentService environmentService;
            private IEnvironmentComponents envComponents;
            private ExtendedGroundMaterialManager extendedGroundMaterialManager;
            private IVehicleService vehicleService;

            private Collider[] asphaltColliders;

            private Perception.IVehiclePerceptionController _vehiclePerception;
            private bool lockEnviroment;

            private PhysicAdherenceManager adherenceManager;

            public PhysicEnvironmentManager(IEnvironmentService environment, IEnvironmentComponents envComponents, IVehicleService vehicleService,
                ExtendedGroundMaterialManager extendedGroundMaterialManager, PhysicAdherenceManager adherenceManager)
            {
                environmentService = environment;
                this.envComponents = envComponents;
                this.extendedGroundMaterialManager = extendedGroundMaterialManager;
                this.vehicleService = vehicleService;
                this.adherenceManager = adherenceManager;
                environmentService.OnServiceReady += OnEnvironmentReady;
                environmentService.OnModifierEnabled += OnEnvironmentModifierApplied;
                environmentService.OnModifierDisabled += OnEnvironmentModifierRemoved;

                // The ceiling handler is attached to the main vehicle that exists at construction
                // time.
                _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
                _vehiclePerception.OnCeilingChanged += OnCeilingChanged;

                // The asphalt set is fixed here, so ChangeAsphaltState can later switch the same
                // colliders back even after their material has become DegradedAsphalt.
                GetAsphaltColliders();
            }

            private void OnCeilingChanged(bool value)
            {
                // While under a ceiling the ground is forced to Dry at 0.5. Modifier changes are
                // ignored until the vehicle leaves, and then only the weather is recomputed;
                // asphalt and adherence changes skipped during the lock are not replayed.
                this.lockEnviroment = value;
                if (value)
                {
                    ChangeEnvironment(WeatherGroundMaterialData.Weather.Dry, .5f);
                }
                else UpdateGroundByEnvironment();
            }

            /// <summary>
            /// Set Environment after configuration is ready
            /// </summary>
            /// <param name="service"></param>
            private void OnEnvironmentReady(IService service)
            {
                // Snow-level events are followed only when a deformable surface environment
                // exists; without one, snow level is never updated.
                if (envComponents.DeformableSurfaceEnvironment != null)
                {
                    Debug.Log("PhysicEnvironmentService>>OnEnvironmentReady(...) >> Está disponible el DeformableSurfaceEnvironment");
                    envComponents.DeformableSurfaceEnvironment.OnEnvEvent += OnSnowLevelModified;
                    UpdateSnowLevelByEnvironment();
                }
                else
                {
                    Debug.Log("PhysicEnvironmentService>>OnEnvironmentReady(...) >> No está disponible el DeformableSurfaceEnvironment");
                }
            }

            /// <summary>
            /// Set new conditions, ignored while the environment is locked.
            /// </summary>
            /// <param name="preset"></param>
            private void OnEnvironmentModifierApplied(IModifierEnvironment preset)
            {
                if (lockEnviroment) return;

                // The two checks are independent, so a modifier matching both types degrades the
                // asphalt and also lowers adherence.
                if (preset is DegradedAsphaltModifier)
                {
                    ChangeAsphaltState(true);
                }
                if (preset is IcyAdherentModifier)
                {
                    adherenceManager.BadAdherence();
                }

                UpdateGroundByEnvironment();
            }

            /// <summary>
            /// Reset factory values, ignored while the environment is locked.
            /// </summary>
            private void OnEnvironmentModifierRemoved(IModifierEnvironment environmentmodifier)
            {
                if (lockEnviroment) return;

                if (environmentmodifier is DegradedAsphaltModifier)
                {
                    ChangeAsphaltState(false);
                }
                if (environmentmodifier is IcyAdherentModifier)
                {
                    adherenceManager.OriginalAdhenrence();
                }
                UpdateGroundByEnvironment();
            }

            /// <summary>
            /// Updates the snow level when the deformable surface environment changes
            /// </summary>
            /// <param name="environmentEvent"></param>
            /// <param name="isEnabled"></param>
            private void OnSnowLevelModified(IEnvironmentEvent environmentEvent, bool isEnabled)
            {
                Debug.Log("PhysicEnvironmentService>>OnSnowLevelModified(...) >> environmentEvent is DeformableSurfaceEnvironment?: " + (environmentEvent is DeformableSurfaceEnvironment));
                if (environmentEvent is DeformableSurfaceEnvironment)
                {
                    UpdateSnowLevelByEnvironment();
                }
            }

            /// <summary>
            /// Finds the right material according to the current environment
            /// </summary>
            private void UpdateGroundByEnvironment()
            {
                // Priority order: any icy, oil or snow modifier gives Icy. Otherwise an
                // aquaplaning modifier gives Aquaplaning above 75 km/h and Wet below. Otherwise
                // hail or rain gives Wet, and anything else gives Dry. For example, rain plus
                // aquaplaning at 80 km/h yields Aquaplaning, and at 60 km/h yields Wet.
                bool hasIceModifier = environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier => modifier is IcyModifier
                    || modifier is OilModifier
                    || modifier is SnowModifier); ;

                if (hasIceModifier)
                {
                    ChangeEnvironment(WeatherGroundMaterialData.Weather.Icy, .5f);
                }
                else
                {
                    bool hasAquaplaningModifier = environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier => modifier is AquaplaningModifier);

                    if (hasAquaplaningModifier)
                    {
                        // Speed is sampled only when this method runs, on a modifier change or on
                        // leaving a ceiling, so the weather does not follow later speed changes by
                        // itself.
                        if (vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 75f) ChangeEnvironment(WeatherGroundMaterialData.Weather.Aquaplaning, .5f);
                        else ChangeEnvironment(WeatherGroundMaterialData.Weather.Wet, .5f);
                    }
                    else
                    {
                        bool hasSlipperyModifier = environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier => modifier is AquaplaningModifier
                            || modifier is HailModifier
                            || modifier is RainyModifier);

                        if (hasSlipperyModifier)
                        {
                            ChangeEnvironment(WeatherGroundMaterialData.Weather.Wet, .5f);
                        }
                        else ChangeEnvironment(WeatherGroundMaterialData.Weather.Dry, .5f);
                    }
                }
            }

            private void UpdateSnowLevelByEnvironment()
            {
                // Always applies the environment's default thickness, not a value carried by the
                // triggering event.
                ChangeSnowLevel(envComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault);
            }

            private void ChangeEnvironment(WeatherGroundMaterialData.Weather weather, float intesity)
            {
                extendedGroundMaterialManager.UpdateWeather(weather, intesity);
            }

            private void ChangeSnowLevel(ThicknessSnowMode snowLevel)
            {
                extendedGroundMaterialManager.UpdateSnowLevel(snowLevel);
            }

            private void ChangeAsphaltState(bool isDegraded)
            {
                // Every snapshotted asphalt collider gets the named ground material's physic
                // material.
                string newMaterial = isDegraded ? "DegradedAsphalt" : "Asphalt";
                var physicMaterial = extendedGroundMaterialManager.GetExtendedGroundMaterial(newMaterial).physicMaterial;
                foreach (var col in asphaltColliders)
                {
                    col.sharedMaterial = physicMaterial;
                }
            }

            /// <summary>
            /// Gets the colliders conteined in de scene that contains the default asphalth
            /// </summary>
            private void GetAsphaltColliders()
            {
                var aspalth = extendedGroundMaterialManager.GetExtendedGroundMaterial("Asphalt").physicMaterial;
                // Matches by reference, so only colliders holding the exact instance the ground
                // manager returns for "Asphalt" are collected.
                asphaltColliders = FindObjectsOfType<Collider>().Where(c => c.sharedMaterial == aspalth).ToArray();
            }

            public void Dispose()
            {
                // Undoes the three environment subscriptions made in the constructor and the snow
                // subscription made in OnEnvironmentReady.
                environmentService.OnServiceReady -= OnEnvironmentReady;
                environmentService.OnModifierEnabled -= OnEnvironmentModifierApplied;
                environmentService.OnModifierDisabled -= OnEnvironmentModifierRemoved;

                asphaltColliders = null;

                if (envComponents.DeformableSurfaceEnvironment != null)
                    envComponents.DeformableSurfaceEnvironment.OnEnvEvent -= OnSnowLevelModified;
            }
        }
        #endregion

        /// <summary>
        /// Zenject factory whose Create call produces the ground material manager in
        /// InitializeInScene.
        /// </summary>
        public class GroundFactory : Factory<ExtendedGroundMaterialManager>
        {
        }

        #region PhysicWindManager
        public partial class PhysicWindManager
        {
            private DragForceManager WindManager { get; set; }
            private readonly IEnvironmentService environment;
            public WindDirection CurrentWindDirection { get; private set; }

            public event Action<WindDirection> OnChangeWindDirection;

            /// <summary>
            /// Maps each intensity, by enum value or by its name string, to the scalar that
            /// multiplies the direction vector.
            /// </summary>
            private MultiKeyDictionary<EnvironmentParams.TIntensity, string, float> intensityDict;
            private Dictionary<string, Space> spaceDict;

            private float intensity;

            public PhysicWindManager(DragForceManager windManager, IVehicleConfigurationParserService parser, IEnvironmentService environment)
            {
                WindManager = windManager;
                this.environment = environment;

                environment.OnWindConfiguration += OnWindConfiguration;

                CreateDictionaries();
                // The space key must be "WORLD" or "SELF"; any other string makes the Dictionary
                // indexer throw KeyNotFoundException. CreateDictionaries has to run first for
                // these lookups to succeed.
                SetSpace(spaceDict[parser.WindSpace]);
                direction = directionDict[parser.WindDirection];
                intensity = intensityDict[parser.WindIntesity];
                // The parser's direction is a string sub-key, so the enum is recovered from it;
                // for example "EAST" gives RIGHT.
                CurrentWindDirection = directionDict.GetPrimaryKey(parser.WindDirection);
                SetVelocity();
                HasGusts(true);
            }

            private void OnWindConfiguration(EnvironmentParams.TIntensity value, EnvironmentParams.TDirection direction)
            {
                // Only the intensity is applied; the direction argument is not used, so the
                // current wind direction stays.
                intensity = intensityDict[value];
                SetVelocity();
            }

            public void SetWindDirection(WindDirection directionEnum)
            {
                CurrentWindDirection = directionEnum;
                // Velocity is recomputed with the current intensity before listeners are told
                // about the new direction.
                direction = directionDict[CurrentWindDirection];
                SetVelocity();
                if (OnChangeWindDirection != null)
                    OnChangeWindDirection(CurrentWindDirection);
            }

            public string GetMenuKeyWindDirection(WindDirection direction)
            {
                // Returns the compass name stored with the enum; for example FRONT gives "NORTH".
                return directionDict.GetSubKey(direction);
            }

            private void SetSpace(Space space)
            {
                WindManager.space = space;
            }

            private void SetVelocity()
            {
                // Direction times intensity; for example FRONT with MODERATE gives Vector3.forward
                // times 30, so mainVelocity is (0, 0, 30).
                velocity = direction * intensity;
                SetVelocity(velocity);
            }

            private void SetVelocity(Vector3 velocity)
            {
                WindManager.mainVelocity = velocity;
            }

            private void HasGusts(bool hasGust)
            {
                // Set to true once in the constructor; nothing else in this class changes it.
                WindManager.hasGusts = hasGust;
            }

            private void CreateDictionaries()
            {
                //INTENSITY KEYS
                intensityDict = new MultiKeyDictionary<EnvironmentParams.TIntensity, string, float>();
                intensityDict.Add(EnvironmentParams.TIntensity.NONE, "NONE", 0f);
                intensityDict.Add(EnvironmentParams.TIntensity.LOW, "LOW", 10f);
                intensityDict.Add(EnvironmentParams.TIntensity.MODERATE, "MODERATE", 30f);
                intensityDict.Add(EnvironmentParams.TIntensity.HIGH, "HIGH", 37f);

                directionDict = new MultiKeyDictionary<WindDirection, string, Vector3>();
                //DIRECTION KEYS
                directionDict.Add(WindDirection.FRONT, "NORTH", Vector3.forward);
                directionDict.Add(WindDirection.RIGHT, "EAST", Vector3.right);
                directionDict.Add(WindDirection.LEFT, "WEST", Vector3.left);
                directionDict.Add(WindDirection.BACK, "SOUTH", Vector3.back);

                spaceDict = new Dictionary<string, Space>(){
                    {"WORLD", Space.World},
                    {"SELF", Space.Self}
                };
            }

            public void Dispose()
            {
                environment.OnWindConfiguration -= OnWindConfiguration;

                // After this the dictionaries are null, so direction, intensity and menu-key
                // methods must not be called on this instance again.
                intensityDict.Clear();
                directionDict.Clear();
                spaceDict.Clear();

                intensityDict = null;
                directionDict = null;
                spaceDict = null;
            }
        }
        #endregion
        /// <summary>
        /// FRONT, RIGHT, LEFT and BACK map to the forward, right, left and back unit vectors in
        /// CreateDictionaries.
        /// </summary>
        public enum WindDirection { FRONT, BACK, LEFT, RIGHT }
    }
}
