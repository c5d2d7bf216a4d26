/*
 * Publishes the traffic service's speed for the user's lane in maxRoadSpeed, once on enter or
 * every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    public class GetRoadSpeed : FsmStateAction
    {

        #region Private Vars
        private ITrafficService TraficService;
        #endregion // Private Vars

        // Output variable 
        public FsmFloat maxRoadSpeed;

        // Parameters
        [Tooltip("Repeat every frame.")]
    	public bool everyFrame;

        #region Dependency Injection
        // The method with the Inject attribute is resolved from context by Zenject framework 
        [Inject]
        public void PostInject(ITrafficService TraficService)
        {
            this.TraficService = TraficService;
        }
        #endregion // Dependency Injection

        #region Public Methods
        // Code that runs on entering the state.
        public override void OnEnter()
        {
            base.OnEnter();

            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            DoGetSpeed();
        }
        #endregion // Public Methods

        #region Private Methods    
        void DoGetSpeed()
    	{
    		// When the service is missing or not ready the value is positive infinity, so a check
    		// such as speed <= maxRoadSpeed passes for any finite speed, for example 80.
    		maxRoadSpeed.Value = (TraficService == null || !TraficService.IsServiceReady) ? float.PositiveInfinity : TraficService.GetUserLaneSpeed();
    	}
        #endregion  //Private Methods
    }
}
