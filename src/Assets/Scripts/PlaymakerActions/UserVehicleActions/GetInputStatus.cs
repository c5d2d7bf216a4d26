/*
 * Stores in status the button state that the input service reports for the action ID held in
 * input. The ID is chosen in the editor from RewiredActions. The state is polled on enter and,
 * when everyFrame is set, on every update.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using Zenject;
using Rewired;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the security belt status of the User Vehicle and store it in a Bool Variable")]
    public class GetInputStatus : FsmStateAction
    {

        #region Private Vars
        private IInputService inputService;
        #endregion // Private Vars
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmBool status;
        /// <summary>
        /// The attribute lets the editor pick the ID from RewiredActions instead of typing a raw
        /// integer.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))]
        public FsmInt input;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        #region Dependency Injection
        // The method with the Inject attribute is resolved from context by Zenject framework 
        [Inject]
        public void PostInject(IInputService inputService)
        {
            this.inputService = inputService;
        }
        #endregion // Dependency Injection

        #region Public Methods
        // Code that runs on entering the state.
        public override void OnEnter()
        {
            base.OnEnter();

            DoGetInput();
            
            if (!everyFrame)
            {
                Finish();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            DoGetInput();
        }
        #endregion // Public Methods
        
        #region Private Methods
        public void DoGetInput()
        {
            // While the input service is missing or not ready, status keeps its previous value.
            if( ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
                    status.Value = inputService.GetButton(input.Value);
        }
        #endregion //Private Methods
    }
}
