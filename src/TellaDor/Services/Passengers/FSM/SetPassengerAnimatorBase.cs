/*
 * An abstract PlayMaker action that pushes one animator parameter to a
 * PassengerAnimationController. OnEnter resolves and caches the controller, then calls the
 * subclass's SetParameter once. Unless everyFrame is set, it finishes right away; otherwise
 * OnUpdate keeps calling SetParameter each frame.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers.FSM
{
	public abstract class SetPassengerAnimatorBase : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.ObjectType(typeof(PassengerAnimationController))]
		public HutongGames.PlayMaker.FsmObject animatorController;

		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmEnum)]
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.ObjectType(typeof(PassengerAnimationController.PassengerParameter))]
		[HutongGames.PlayMaker.Tooltip("The animator parameter")]
		public HutongGames.PlayMaker.FsmEnum parameter;

		[HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
		public bool everyFrame;

		/// <summary>
		/// Assigned in OnEnter before any SetParameter call, so subclasses can rely on it being
		/// non-null inside SetParameter.
		/// </summary>
		protected PassengerAnimationController controller;
		
		public override void Reset()
		{
			everyFrame = false;
			animatorController = null;
			parameter = PassengerAnimationController.PassengerParameter.AscendingStairs;
		}

		public override void OnEnter()
		{
			// If the reference or its value is missing, the action finishes without setting
			// anything and never enters OnUpdate.
			if (animatorController == null)
			{
				Finish();
				return;
			}

			controller = animatorController.Value as PassengerAnimationController;

			if (controller == null)
			{
				Finish();
				return;
			}

			SetParameter();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetParameter();
		}

		protected abstract void SetParameter();
	}
}
