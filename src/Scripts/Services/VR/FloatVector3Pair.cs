using System;
using UnityEngine;

// An input value paired with the local rotation (euler angles) a cockpit part takes at that value.
namespace TellaDor.Services.VR
{
	[Serializable]
	public class FloatVector3Pair : ValuePair<float, Vector3>
	{
		public FloatVector3Pair(float inputValue, Vector3 graphicValue) : base(inputValue, graphicValue)
		{
		}
	}
}
