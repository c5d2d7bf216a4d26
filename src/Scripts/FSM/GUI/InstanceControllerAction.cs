/*
 * Checks whether the simulator can run alone and, if not, prepares a popup and sends an FSM event.
 * OnEnter first sets the user environment variable "InstallButtonImplemented" to "True". If the
 * configuration reports another simulator instance, ShowPopups looks at running processes. A
 * second copy of this product leads to an error popup and eventError. Otherwise, any running
 * process from the list of external executables leads to a warning popup naming those processes
 * and to eventWarn. The action finishes in every branch.
 */
using System;
using System.Diagnostics;
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Configuration;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK GUIService")]
    public class InstanceControllerAction : GUIFsmStateAction
    {
        [Inject]
        private ILocalizationService _localization;

        [Inject]
        private IConfiguration _configuration;

        public FsmObject SimulatorExecData;
        public FsmObject ExternalExecData;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent eventError;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent eventWarn;

        public override void OnEnter()
        {
            base.OnEnter();
            ConfigureUserInstallation();
            // When the configuration reports no other instance, no processes are checked and the
            // action finishes at once.
            if (_configuration.IsOtherSimulatorInstanceRunning)
            {
                ShowPopups();
            }
            else
            {
                Finish();
            }
        }

        private void ConfigureUserInstallation()
        {
            System.Environment.SetEnvironmentVariable("InstallButtonImplemented", Boolean.TrueString, System.EnvironmentVariableTarget.User);
        }

        private void ShowPopups()
        {
            // Check simulator instances in the pc
            if (Process.GetProcessesByName(UnityEngine.Application.productName).Length > 1)
            {
                logger.LogError(logTag, UnityEngine.Application.productName + " is already running in the computer");

                PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));
                _popupData.title = _localization.Get("hud_not_available_title") + ": 8.24";
                _popupData.message = _localization.Get("Texercise_aux_17_4");
                // The popup goes into the FSM object variable found by the field's Name in this
                // FSM's variables, not written to the field itself.
                Fsm.Variables.GetFsmObject(SimulatorExecData.Name).Value = _popupData;

                // The event is raised before the Finish call at the end of the method.
                Fsm.Event(eventError);
            }
            else
            {
                ArrayList foundProcesses = new ArrayList();
                // Each name counts once, however many of its processes are running. Names are
                // listed in the order of EXECUTABLE_NAMES.
                foreach (string executable in ConfigurationExternalExecutables.EXECUTABLE_NAMES)
                {
                    if (Process.GetProcessesByName(executable).Length > 0)
                        foundProcesses.Add(executable);
                }

                // If no listed executable is running, no popup or event is produced and the action
                // just finishes.
                if (foundProcesses.Count > 0)
                {
                    // Type.GetType("System.String") resolves to the string type, so ToArray yields
                    // a string[] that string.Join can join with commas.
                    logger.LogError(logTag, "There incompatible processes running on the computer:  " + string.Join(",", (string[])foundProcesses.ToArray(Type.GetType("System.String"))));

                    PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));
                    _popupData.title = _localization.Get("hud_not_available_title") + ": 8.24";
                    _popupData.message = _localization.Get("sms_project_multiple_instances") + " " + string.Join(",", (string[])foundProcesses.ToArray(Type.GetType("System.String")));
                    Fsm.Variables.GetFsmObject(ExternalExecData.Name).Value = _popupData;

                    Fsm.Event(eventWarn);
                }
            }

            Finish();
        }
    }
}
