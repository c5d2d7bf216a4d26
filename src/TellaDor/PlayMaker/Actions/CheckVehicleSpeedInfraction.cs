using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Acción para verificar si el vehículo circula por debajo de la mitad de la velocidad de la vía.
    /// </summary>
    [ActionCategory("Infractions"), Tooltip("Gets feedback when vehicle is traveling below a certain speed")]
    public class CheckVehicleSpeedInfraction : FsmStateAction
    {
        #region Public properties

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Road speed.")]
        public FsmFloat roadSpeed;

        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;

        [Tooltip("Minimum road speed to consider infringement.")]
        public float minRoadSpeed;

        [Tooltip("The event to send when there is a infraction."), RequiredField]
        public FsmEvent sendInfractionEvent;

        #endregion

        #region Private properties
        /// <summary>
        /// Variable que indica que se puede reportar nuevamente la infracción.
        /// </summary>
        bool _reportedAvailable;

        #endregion

        #region Public methods

        /// <summary>
        /// Se ejecuta al despertar el FSM.
        /// </summary>
        public override void Awake()
        {
            _reportedAvailable = true;
        }

        /// <summary>
        /// Se ejecuta al entrar a la acción.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
        }

        /// <summary>
        /// Se actualiza en cada frame verificando si el vehículo viaja por debajo del límite de velocidad.
        /// </summary>
        public override void OnUpdate()
        {
            if (roadSpeed.Value < minRoadSpeed || float.IsInfinity(roadSpeed.Value))
            {
                _reportedAvailable = true;
            }
            else if(vehicleSpeed.Value < minVehicleSpeed)
            {
                _reportedAvailable = true;
            }
            else if (vehicleSpeed.Value >= GetHalfRoadSpeed())
            {      
                _reportedAvailable = true; 
            }
            else ReportInfringement();
        }

        /// <summary>
        /// Obtiene la mitad de la velocidad de la vía.
        /// </summary>
        /// <returns>La mitad de la velocidad de la vía.</returns>
        float GetHalfRoadSpeed()
        {
            return roadSpeed.Value/2;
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
        /// Reporta una infracción ocurrida y automaticamente bloquea la infracción.
        /// </summary>
        void ReportInfringement()
        {
            if(_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }

        #endregion
    }
}
