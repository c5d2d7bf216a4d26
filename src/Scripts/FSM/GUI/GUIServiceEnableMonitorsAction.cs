/*
 * Forwards the monitor toggle to the GUI service only when the VR service reports VR mode. The
 * action finishes in every case.
 */
using TellaDor.Services.VR;
using UnityEngine;
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;
namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory ("SMK GUIService")]
	public class GUIServiceEnableMonitorsAction : GUIFsmStateAction
	{
		public bool enable;
        [Inject]
        private IGlobalVRService vrService;

		public override void OnEnter ()
		{
			base.OnEnter ();

            if (vrService.IsVR())
            {
                guiService.EnableMonitors(enable);
            }
			Finish ();
		}
	}
}
