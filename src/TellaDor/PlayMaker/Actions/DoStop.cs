using Perception;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception.Stimulus;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para responder a un stop.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when exists a stop")]
    public class DoStop : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when exists infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("The event to send when there is a correct stop."), RequiredField]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Tooltip("Current vehicle speed."), RequiredField]
        public FsmFloat speed;

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f;
        #endregion

        #region Private properties

        /// <summary>
        /// Variable que indica si se realizó el stop.
        /// </summary>
        bool stopSuccess;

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
            speed = -1;
        }

        /// <summary>
        /// Se ejecuta al entrar en la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            stopSuccess = false;
            CheckStop();
            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        /// Se actualiza en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckStop();
        }

        /// <summary>
        /// Chequea si hay alguna infracción con los stop existentes.
        /// </summary>
        void CheckStop()
        {
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasStop)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
            else
            {
                //Verifica que se haya realizado el stop.
                if (UnityEngine.Mathf.Abs(speed.Value) <= tolerance)
                {
                    stopSuccess = true;
                }
                if (vehiclePerception.CurrentStopStatus == PrioritySignalStimulus.IntersectionStatus.Doing)
                {
                    if (stopSuccess)
                        Fsm.Event(eventTarget, sendContinueEvent);
                    else
                        Fsm.Event(eventTarget, sendInfractionEvent);
                }
                else if (vehiclePerception.CurrentStopStatus == PrioritySignalStimulus.IntersectionStatus.Finished)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
            }
        }
        #endregion
    }
}
