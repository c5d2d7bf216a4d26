using Perception;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar el sentido con el que se circula.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback about the direction of the vehicle on the road")]
    public class CheckVehicleDirection : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when the direction of the vehicle changes."), RequiredField]
        public FsmEvent sendEvent;

        [Tooltip("Is correct the direction of the vehicle now?")]
        public FsmBool isCorrectVehicleDirection;

        #endregion

        #region Private properties

        /// <summary>
        /// Servicio del vehículo.
        /// </summary>
        IVehicleService vehicleService;

        /// <summary>
        /// Servicio para los percibos del vehículo.
        /// </summary>
        IVehiclePerceptionController vehiclePerception;

        #endregion

        #region Public methods

        /// <summary>
        /// Establece los servicios a utilizar.
        /// </summary>
        /// <param name="_vehicleService">Servicio del vehículo.</param>
        [Inject]
        public void PostInject(IVehicleService _vehicleService)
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
            CheckDirection();
        }

        /// <summary>
        /// Se ejecuta antes de actualizar en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckDirection();
        }

        /// <summary>
        /// Verifica el sentido del carril y envía el evento sendEvent cuando el sentido de circulación
        /// del vehículo cambia respecto al indicado.
        /// </summary>
        void CheckDirection()
        {
            if (ObjectUtil.IsNull(vehiclePerception))
                return;
            //Se envía el evento cuando se indicaba el sentido correcto y ahora circula en sentido contrario.
            //O cuando se indicaba el sentido incorrecto y ahora circula en el sentido correcto.
            if ((isCorrectVehicleDirection.Value && vehiclePerception.IsDrivingInOppositeDirection)
                || (!isCorrectVehicleDirection.Value && !vehiclePerception.IsDrivingInOppositeDirection))
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
        #endregion
    }
}
