using Perception;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception.Stimulus;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para responder a un semáforo.
    /// </summary>
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback to do stop at a traffic light")]
    public class DoStopAtTrafficLight : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when exists infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("The event to send when there is a correct stop at a traffic light."), RequiredField]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Tooltip("Current vehicle speed."), RequiredField]
        public FsmFloat speed;

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f;

        [Tooltip("Check for railway.")]
        public bool checkRailway = false;
        #endregion

        #region Private properties

        /// <summary>
        /// Variable que indica si se haya realizado la parada.
        /// </summary>
        bool stopSuccess;

        /// <summary>
        /// Variable que indica si se pasa con la luz del semáforo en verde.
        /// </summary>
        bool trafficLightSuccess;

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
        /// Se ejecuta cuando realiza el reinicio del FSM.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            sendInfractionEvent = null;
            sendContinueEvent = null;
            everyFrame = false;
            speed = -1;
        }

        /// <summary>
        /// Se ejecuta al entrar en la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            stopSuccess = false;
            trafficLightSuccess = false;
            CheckGreenTrafficLight();
            CheckStop();
            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        /// Verifica si el semáforo se encuentra en verde.
        /// </summary>
        void CheckGreenTrafficLight()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception)
                    && vehiclePerception.HasTrafficLight
                    && vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Green)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }

        /// <summary>
        /// Se actualiza en cada frame.
        /// </summary>
        public override void OnUpdate()
        {
            CheckGreenTrafficLight();
            CheckStop();
        }

        /// <summary>
        /// Chequea si hay alguna infracción con los stop de semáforos existentes.
        /// </summary>
        void CheckStop()
        {
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasTrafficLight)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
            else if(vehiclePerception.CurrentTrafficLightStatus == PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                if (UnityEngine.Mathf.Abs(speed.Value) <= tolerance)
                    stopSuccess = true;
            }
            else if (vehiclePerception.CurrentTrafficLightStatus == PrioritySignalStimulus.IntersectionStatus.Doing)
            {
                //Verifica que se haya pasado con el semáforo en verde y despeus de haber efectuado el stop.
                if (vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Red
                    && vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Yellow
                    && stopSuccess)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
                else
                {
                    if (checkRailway)
                    {
                        if (vehiclePerception.HasRailway)
                            Fsm.Event(eventTarget, sendInfractionEvent);
                    }
                    else
                    {
                        Fsm.Event(eventTarget, sendInfractionEvent);
                    }
                }
            }            
        }
        #endregion
    }
}
