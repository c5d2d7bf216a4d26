/*
 * Base input module bound to one interior component of type T, which Init fetches and asserts
 * before calling the subscribe hook; Dispose calls the matching unsubscribe hook.
 */
using TellaDor.Services;
using System;
using UnityEngine.Assertions;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class VehicleComponentInput<T> : BaseInputModule where T : class
	{
		protected T component;
		public override void Init(Vehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			component = v.GetInteriorComponent<T>();
			Assert.IsNotNull(component);
			SubscribeToInputEvents();
		}

		public override void Dispose()
		{
			UnsubscribeToInputEvents();
		}

		protected virtual void SubscribeToInputEvents() { }

		protected virtual void UnsubscribeToInputEvents() { }
	}
}
