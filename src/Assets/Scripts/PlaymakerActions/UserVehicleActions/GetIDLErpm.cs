/*
 * Writes the main vehicle engine's idle RPM into AngularSpeedInRpm, once on enter or every frame
 * when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the RPM")]
    public class GetIDLErpm : FsmStateAction
    {
        #region Private Vars
        private IEngine engine;
        #endregion // Private Vars

        public FsmFloat AngularSpeedInRpm;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        #region Dependency Injection
        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            // The engine is looked up only when the vehicle service signals that the vehicle is
            // ready.
            vehicleService.SubscribeVehicleReady(()=>{
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
        }
        #endregion //Dependency Injection

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetRPM();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRPM();
        }

        void DoGetRPM()
        {
            // Until an engine is found the output is set to 0 rather than keeping a previous
            // value.
            AngularSpeedInRpm.Value = engine != null ? engine.IdleRpm : 0;
        }
    }
}
