/*
 * Flags using the retarder on slippery ground. The environment service pushes each new
 * configuration to OnEnvConfiguration, which sets _badTerrain when any applied modifier is in
 * badModifiers. Update combines that with whether the retarder position is non-zero. It feeds the
 * result to a FilteredSignalEdge whose OnHigh raises the infraction. _badTerrain is only ever set
 * by that callback, so no infraction is possible until a configuration is published after Init
 * subscribes.
 */
namespace TellaDor.Services.Infraction
{
    using System.Collections.Generic;
    using VehicleDynamics;
    using TellaDor.Services.EnvironmentService;
    
    using Zenject;
    public class RetarderInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService _vehicleService;
        IVehicle _query;
        IVehicleInput _vehicleInput;
        IEnvironmentService _environmentService;
        #endregion
        #region Components
        FilteredSignalEdge _flankedIsBadRetarder;
        #endregion
        #region Attibutes
        /// <summary>
        /// Only refreshed while the vehicle service is ready, so it keeps its last value otherwise.
        /// </summary>
        bool _activeRetarder;
        bool _badTerrain;
        #endregion
        #region Lists and Arrays
        /// <summary>
        /// Modifier types that count as bad terrain; any one of them present in a configuration is
        /// enough.
        /// </summary>
        List<EnvironmentParams.TModifiers> badModifiers = new List<EnvironmentParams.TModifiers>
        {
            EnvironmentParams.TModifiers.ICY,
            EnvironmentParams.TModifiers.OIL,
            EnvironmentParams.TModifiers.SNOW,
            EnvironmentParams.TModifiers.AQUAPLANING,
            EnvironmentParams.TModifiers.ICY_ADHERENCE,
            EnvironmentParams.TModifiers.DEGRADED_ASPHALT
        };
        #endregion
        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService, IEnvironmentService environmentService)
        {
            _vehicleService = vehicleService;
            _environmentService = environmentService;
        }
        #endregion
        public override void Init()
        {
            _flankedIsBadRetarder = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedIsBadRetarder.OnHigh += OnBadRetarderDetected;

            _query = _vehicleService.MainVehicle.Dynamics;
            // The input component comes from the dynamics interior, and RetarderPosition is read
            // from it every ready frame.
            _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleInput>();
            _environmentService.OnEnvConfiguration += OnEnvConfiguration;

            _initialized = true;
        }

        void OnEnvConfiguration(IEnvironmentConfiguration environmentconfiguration)
        {
            // Reset first so that a configuration with no bad modifier clears the previous state.
            // The loop stops at the first match; for example, a list holding SNOW sets true on
            // reaching SNOW, whatever follows.
            _badTerrain = false;
            foreach (var modifier in environmentconfiguration.ModifiersApplied)
            {
                if (badModifiers.Contains(modifier.ModifierType))
                {
                    _badTerrain = true;
                    break;
                }
            }
        }

        void OnBadRetarderDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            if (_vehicleService.IsServiceReady)
            {
                // Any non-zero position counts as active, whatever its sign or size.
                _activeRetarder = _vehicleInput.RetarderPosition() != 0;
            }
            // The edge is fed every frame even when the service is not ready, using the last known
            // retarder state.
            _flankedIsBadRetarder.Update(_activeRetarder && _badTerrain);
        }

        public override bool IsInfringing()
        {
            // Returns false before Init has created the edge.
            return ObjectUtil.IsNotNull(_flankedIsBadRetarder) && _flankedIsBadRetarder.RawSignal;
        }


        public override void Dispose()
        {
            if (_initialized)
                _flankedIsBadRetarder.OnHigh -= OnBadRetarderDetected;
            base.Dispose();
        }
    }
}
