using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar que exista un vehiculo de emergencia detrás del vehiculo del usuario a una distancia del mismo.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when exists a emergency vehicle behind user vehicle at a distance")]
    public class HasEmergencyVehicle : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send."), RequiredField]
        public FsmEvent sendEvent;

        [Tooltip("Distance from which the vehicle user must away from the lane"), RequiredField]
        public float thresholdDistance;

        public FsmFloat distance;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio del vehículo
        /// </summary>
        VehicleDynamics.IVehicleService vehicleService;

        /// <summary>
        /// Servicio para los percibos del vehículo.
        /// </summary>
        Perception.IVehiclePerceptionController vehiclePerception;

        #endregion

        #region Public methods

        /// <summary>
        /// Establece los servicios a utilizar.
        /// </summary>
        /// <param name="_vehicleService">Servicio del vehículo.</param>
        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        /// <summary>
        /// Se ejecuta cuando el servicio está listo.
        /// </summary>
        void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        /// <summary>
        /// Se ejecuta al entrar a la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            if (ObjectUtil.IsNull(thresholdDistance) || thresholdDistance <= 0)
                thresholdDistance = 200;
            distance.Value = thresholdDistance;
            CheckLane();
        }

        /// <summary>
        /// Se ejecuta antes de actualizar en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckLane();
        }

        /// <summary>
        /// Verifica si se detectó un vehiculo de emergencia detrás a la distancia especificada.
        /// </summary>
        void CheckLane()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception)
                && vehiclePerception.HasEmergencyVehicleBehind
                && vehiclePerception.EmergencyVehicleDistance <= distance.Value)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
        #endregion
    }
}
