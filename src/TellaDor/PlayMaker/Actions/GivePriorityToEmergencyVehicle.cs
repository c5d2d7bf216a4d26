using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar si se dio prioridad a una ambulancia u otros.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Checks the behavior of giving priority to emergency vehicle.")]
    public class GivePriorityToEmergencyVehicle : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when there is a correct stop."), RequiredField]
        public FsmEvent sendContinueEvent;

        [Tooltip("Threshold distance to emergency vehicle"), RequiredField]
        public FsmFloat distance;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio del vehículo.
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
        /// Se ejecuta al entrar en la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            CheckPriority();
        }

        /// <summary>
        /// Se ejecuta en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckPriority();
        }

        /// <summary>
        /// Verifica que se de prioridad al vehiculo de emergencia.
        /// </summary>
        void CheckPriority()
        {
            if (ObjectUtil.IsNull(vehiclePerception) 
                || !vehiclePerception.HasEmergencyVehicleBehind 
                || vehiclePerception.EmergencyVehicleDistance > distance.Value)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
        #endregion
    }
}
