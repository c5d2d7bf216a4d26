/*
 * Copies the data bus BreakDoor value into DoorsOpen by subscribing to its changes while the state
 * is active. The subscription is made on enter if the bus is ready, or later from the bus's ready
 * event, and it is removed on exit. This action never calls Finish, so it stays active until the
 * state exits.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;
using TellaDor.Vehicles;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open ir not")]
    public class AreTrailerOpenDoors : FsmStateAction
    {

        public FsmBool DoorsOpen;    
        IDataBusService databus;
        /// <summary>
        /// This prevents a double subscription: it is set when subscribing and cleared on exit.
        /// </summary>
        bool registered = false;    
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        #region Dependency Injection
        [Inject]    
        public void PostInject(IDataBusService dataBusService)
        {
            databus = dataBusService;
            // The ready event is used only when the bus is not ready yet; if the bus is already
            // ready, OnEnter subscribes directly.
            if (!databus.IsServiceReady)
                databus.OnServiceReady += OnServiceReady;
        }
        #endregion //Dependency Injection
        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();        
            RegisterChangedValue();
        }
        #endregion //Public Methods
        #region Private Methods
        void IsBreakDoor(DataBusObject data)
        {
            // Values that are not bool are ignored, and DoorsOpen keeps its last value.
            if(data.Value is bool)
            {
                DoorsOpen.Value = (bool)data.Value; 
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (registered)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
                registered = false;
            }
        }
        void OnServiceReady(IService service)
        {
            RegisterChangedValue();
        }

        void RegisterChangedValue() 
        {
            if (databus.IsServiceReady && !registered)
            {
                registered = true;
                databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
            }
        }
        #endregion //Private Methods
    }
}
