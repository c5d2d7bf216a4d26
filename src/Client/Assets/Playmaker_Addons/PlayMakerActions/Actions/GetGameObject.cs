/*
 * PlayMaker action that, on state entry, stores the GameObject owning the chosen component into a
 * GameObject variable, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameObject")]
    public class GetGameObject : FsmStateAction
	{
		[ObjectType(typeof(Component))]
		public FsmObject component;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeGameObject;

		public override void OnEnter()
		{
			var go = ((Component)component.Value).gameObject;
			
			storeGameObject.Value = go;
			
			Finish();
		}
	}
}
