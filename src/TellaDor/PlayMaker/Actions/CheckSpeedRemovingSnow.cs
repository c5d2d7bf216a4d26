using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar si se huberia generado una infracción por la 
    /// velocidad en la que se remueve la nieve.
    /// </summary>
    [ActionCategory("Snowplow Infractions"), Tooltip("Gets feedback when snow is removed at high speed")]
    public class CheckSpeedRemovingSnow : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Maximum road speed.")]
        public FsmFloat maxRoadSpeed;

        [Tooltip("Maximum permissible speed percentage with respect to road speed")]
        public float roadSpeedPercentage;

        [Tooltip("Maximum permissible vehicle speed.")]
        public float maxAllowedSpeed;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        [Tooltip("The event to send when there is a infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio para los percibos del vehículo.
        /// </summary>
        IVehiclePerceptionController _vehiclePerception;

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

        /// <summary>
        /// Se ejecuta esta función para inicializar la inyección de dependencias.
        /// </summary>
        /// <param name="vehicleService">Servicio del vehículo.</param>
        /// <param name="environmentComponents">Servicio ambiental.</param>
        [Inject]
        public void PostInject(IVehicleService vehicleService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _possibleFalsePositiveTime = UnityEngine.Time.time;
            _reportedAvailable = true;
        }

        /// <summary>
        /// Se ejecuta cuando el servicio está listo.
        /// </summary>
        void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        /// <summary>
        /// Se ejecuta al entrar a la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
        }

        /// <summary>
        /// Se actualiza cada fram verificando la velocidad con la que remueve la nieve.
        /// </summary>
        public override void OnUpdate()
        {
            if(ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment)
                 || ObjectUtil.IsNull(_snowPlow))
                return;
            if (!IsShovelLowerThanTheSnow())
            {   
                _reportedAvailable = true;
            }
            else CheckSpeed();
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

        /// <summary>
        /// Se ejecuta al abandonar la acción.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Verifica si se ha superado alguno de los límites de velocidad máxima.
        /// </summary>
        void CheckSpeed()
        {
            if (ObjectUtil.IsNull(vehicleSpeed))
                return;
            if (_snowPlow.Type.Equals(SnowPlowType.Plow))
            {
                if (ObjectUtil.IsNotNull(maxRoadSpeed)
                    && vehicleSpeed.Value > UnityEngine.Mathf.Min(maxRoadSpeed.Value*roadSpeedPercentage, maxAllowedSpeed))
                {
                    if (_reportedAvailable)
                    {
                        Fsm.Event(eventTarget, sendInfractionEvent);
                        _reportedAvailable = false;
                    }
                }
                else
                {
                    _reportedAvailable = true;
                }
            }
            else if (_snowPlow.Type.Equals(SnowPlowType.Wedge))
            {
                if (vehicleSpeed.Value > maxAllowedSpeed)
                {
                    if (_reportedAvailable)
                    {
                        Fsm.Event(eventTarget, sendInfractionEvent);
                        _reportedAvailable = false;
                    }
                }
                else
                {
                    _reportedAvailable = true;
                }
            }
        }

        #endregion
    }
}
