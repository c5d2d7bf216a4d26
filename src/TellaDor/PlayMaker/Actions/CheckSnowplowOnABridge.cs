using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using VehicleDynamics;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar si hay una infracción cuando se pasa por el carril externo del puente llevando nieve
    /// sin haber quitado la nieve dentro del carril exterior del puente.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when snowplow is on the outer lane of the bridge.")]
    public class CheckSnowplowOnABridge : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when there is a infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("The event to send when snowplow is not on the bridge."), RequiredField]
        public FsmEvent sendBridgeEvent;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Distance from the center of the lane to the edge of the bridge.")]
        public float distanceToBridgeEdge;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio del vehículo.
        /// </summary>
        IVehicleService _vehicleService;

        /// <summary>
        /// Servicio para los percibos del vehículo.
        /// </summary>
        IVehiclePerceptionController _vehiclePerception;

        /// <summary>
        /// Servicio de tráfico.
        /// </summary>
        ITrafficService _trafficService;

        /// <summary>
        /// Servicio ambiental.
        /// </summary>
        IEnvironmentComponents _environmentComponents;
        
        /// <summary>
        /// Variable de referencia a la cuchilla de la máquina quitanieves.
        /// </summary>
        ISnowPlow _snowPlow;

        /// <summary>
        /// Variable que indica que se puede reportar nuevamente la infracción.
        /// </summary>
        bool _reportedAvailable;

        /// <summary>
        /// Variable para guardar la distancia del desplazamiento de la nieve.
        /// </summary>
        float _RightSnowDisplacement;

        /// <summary>
        /// Variable que indica que se debe guardar el AffectedHeight del quitanieve hacia el asfalto
        /// </summary>
        bool _saveAffectedHeight;

        /// <summary>
        /// Variable para guardar tiempo para verificar si hubo un falso posotivo.
        /// </summary>
        float _possibleFalsePositiveTime;

        #endregion

        /// <summary>
        /// Establece los servicios a utilizar.
        /// </summary>
        /// <param name="vehicleService">Servicio del vehículo.</param>
        /// <param name="trafficService">Servicio de tránsito vehicular.</param>
        /// <param name="environmentComponents">Servicio ambiental.</param>
        [Inject]
        public void PostInject(IVehicleService vehicleService,
            ITrafficService trafficService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _trafficService = trafficService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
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
        /// Se actualiza en cada frame, verificando que si el vehículo se encuentra sobre el puente y por el carril externo del puente.
        /// </summary>
        public override void OnUpdate()
        {
            if (!IsOnABridge())
            {
                _reportedAvailable = true;
                Fsm.Event(eventTarget, sendBridgeEvent);
                return;
            }
            if (!IsOnTheOuterlaneOfTheBridge())
            {
                _reportedAvailable = true;
            }
            else
            {
                if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment)
                 || ObjectUtil.IsNull(_snowPlow))
                    return;
                if (!IsSnowy())
                {
                    _reportedAvailable = true;
                }
                else if (!IsShovelLowerThanTheSnow())
                {
                    _reportedAvailable = true;
                }
                else
                {
                    GetLeftBladeSnowBow();
                    CheckPourSnowDown();
                }
            }
        }

        /// <summary>
        /// Verifica si el vehículo circula por el carril exterior del puente.
        /// </summary>
        /// <returns><c>true</c>, si circula por el carril exterior.<c>false</c> en otro caso.</returns>
        bool IsOnTheOuterlaneOfTheBridge()
        {
            LaneInfo laneInfo = _trafficService.CurrentLaneInfo();
            if (ObjectUtil.IsNotNull(laneInfo) && laneInfo.Lane.laneLinkRight == -1)
                return true;
            else return false;
        }

        /// <summary>
        /// Verifica si desplazo la nieve hacia afuera del puente
        /// </summary>
        void CheckPourSnowDown()
        {
            if (ObjectUtil.IsNull(((TrafficService)_trafficService).PlayerFinder))
                return;
            if (_RightSnowDisplacement+((TrafficService)_trafficService).PlayerFinder.CurrentDistanceToPoint >= distanceToBridgeEdge)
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

        /// <summary>
        /// Obtiene la distancia a la que se desplaza la nieve hacia la derecha
        /// </summary>
        void GetLeftBladeSnowBow()
        {
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }

        /// <summary>
        /// Verifica si el vehículo se encuentra sobre un puente.
        /// </summary>
        /// <returns><c>true</c>, si se encuentra sobre un puente.<c>false</c> en otro caso.</returns>
        bool IsOnABridge()
        {
            return _vehiclePerception.isOnABridge;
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
    }
}
