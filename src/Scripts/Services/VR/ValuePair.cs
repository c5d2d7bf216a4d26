/*
 * Inspector-serializable pairs that link an input value to a graphic value. FloatPair fixes the
 * generic types to floats. SignalValue pairs an input action id with a float graphic value.
 */
using System;
using Rewired;
using UnityEngine;

namespace TellaDor.Services.VR
{
	[Serializable]
	public class ValuePair<T, K>
	{
        [SerializeField]
        public T inputValue;
        [SerializeField]
        public K graphicValue;
		public ValuePair(T inputValue, K graphicValue)
		{
			this.inputValue = inputValue;
			this.graphicValue = graphicValue;
        }
	}

	[Serializable]
	public class FloatPair : ValuePair<float, float>
	{
		public FloatPair(float inputValue, float graphicValue) : base(inputValue, graphicValue)
		{
			

		}
	}

	[Serializable]
	public class SignalValue
	{
		[SerializeField]
		public float graphicValue;
		/// <summary>
		/// The attribute shows the field as an action picker for RewiredActions. The default is 11,
		/// the same as VehicleMovable.signal.
		/// </summary>
		[ActionIdProperty(typeof(RewiredActions))]
		public int signal = 11;

		public SignalValue(int inputValue, float graphicValue)
		{
			this.signal = inputValue;
			this.graphicValue = graphicValue;

		}
	}
}
