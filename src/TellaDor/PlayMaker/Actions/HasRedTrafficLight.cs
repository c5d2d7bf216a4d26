using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using Perception.Stimulus;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar que exista un semáforo en rojo.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when exists a red or yellow traffic light")]
    public class HasRedTrafficLight : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send."), RequiredField]
        public FsmEvent sendEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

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
        /// Se ejecuta al resetear la FSM.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
            everyFrame = false;
        }

        /// <summary>
        /// Se ejecuta al entrar en la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            CheckTrafficLight();
            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        /// Se ejecuta al actualizar en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckTrafficLight();
        }

        /// <summary>
        /// Verifica si el semáforo se encuentra en rojo o amarillo.
        /// </summary>
        void CheckTrafficLight()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception)
                    && vehiclePerception.HasTrafficLight
                    && (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Red
                        || vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Yellow)
                    && vehiclePerception.CurrentTrafficLightStatus == PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
        #endregion
    }
}
