/*
 * Base class for actions that call the SimFleet service. Zenject passes the service and context
 * into Construct, and OnEnter hands control straight to the subclass's ExecuteSimFleetOperation.
 * Injection must therefore happen before the state is entered.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class SimFleetFsmStateAction : FsmStateAction
    {
        protected ISimFleetService SimFleetService;
        protected IContextService ContextService;
        /// <summary>
        /// The logger is fetched from LogManager when the instance is created and is shared with
        /// subclasses.
        /// </summary>
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof (SimFleetFsmStateAction).ToString();
        protected WSResult result;

        #region Public Methods
        public abstract void ExecuteSimFleetOperation();

        public override void OnEnter()
        {
            base.OnEnter();
            ExecuteSimFleetOperation();
        }

        [Inject]
        protected void Construct(ISimFleetService simFleetService, IContextService contextService)
        {
            SimFleetService = simFleetService;
            ContextService = contextService;
        }

        #endregion // Public Methods    
    }
}
