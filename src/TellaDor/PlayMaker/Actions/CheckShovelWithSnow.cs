using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar si hay una infracción cuando se lleva la cuchilla elevada con nieve en vía.
    /// </summary>
    [ActionCategory("Snowplow Infractions"), Tooltip("Gets feedback when there is snow and the shovel is up")]
    public class CheckShovelWithSnow : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;

        [Tooltip("The event to send when there is a infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio del vehículo.
        /// </summary>
        IVehicleService _vehicleService;

        /// <summary>
        /// Servicio ambiental.
        /// </summary>
        IEnvironmentComponents _environmentComponents;

        /// <summary>
        /// Controlador de la máquina quitanieves.
        /// </summary>
        ISnowPlow _snowPlow;

        /// <summary>
        /// Variable que indica que se puede reportar nuevamente la infracción.
        /// </summary>
        bool _reportedAvailable;

        /// <summary>
        /// Variable que indica para verificar si la infracción es por dañinidad la HDif.
        /// </summary>
        bool _saveAffectedHeight;

        /// <summary>
        /// Variable para guardar tiempo para verificar si hubo un falso positivo.
        /// </summary>
        float _possibleFalsePositiveTime;

        #endregion

        #region Public methods

        [Inject]
        public void PostInject(IVehicleService vehicleService,
            IDataBusService dataBusService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        void onServiceReady()
        {
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment)
                 || ObjectUtil.IsNull(_snowPlow))
                return;
            if (!IsSnowy())
            {
                _reportedAvailable = true;
            }
            else if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
            }
            else if (IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
            }
            else ReportInfringement();
        }

        /// <summary>
        /// Verifica si la velocidad del vehículo es mayor a la mínima velocidad permitida.
        /// </summary>
        /// <returns><c>true</c>, si la velocidad del vehículo es mayor a la mínima velocidad permitida.<c>false</c> en otro caso.</returns>
        bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        /// <summary>
        /// Verifica si hay nieve.
        /// </summary>
        /// <returns><c>true</c>, si hay nieve<c>false</c> en otro caso.</returns>
        bool IsSnowy()
        {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
                return false;
            else return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }

        /// <summary>
        /// Verifica si la cuchilla está elevada.
        /// </summary>
        /// <returns><c>true</c> si la cuchilla está elevada, <c>false</c> en otro caso.</returns>
        bool IsShovelLowerThanTheSnow()
        {
            float highestAffectedHeight = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > highestAffectedHeight)
                highestAffectedHeight = _snowPlow.RightBlade.AffectedHeight;
            float stateBlade = 0;
            if (highestAffectedHeight > 0)
                _saveAffectedHeight = true;
            if (_saveAffectedHeight && highestAffectedHeight <= 0)
            {
                _possibleFalsePositiveTime = UnityEngine.Time.time;
                _saveAffectedHeight = false;
            }
            if (UnityEngine.Time.time - _possibleFalsePositiveTime > confirmationTime)
                stateBlade = highestAffectedHeight;
            return stateBlade > negligibleHDif;
        }

        #endregion

        #region FsmStateAction

        public override void OnExit()
        {
            base.OnExit();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reporta una infracción ocurrida y automaticamente bloquea la infracción.
        /// </summary>
        void ReportInfringement()
        {
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }

        #endregion
    }
}
