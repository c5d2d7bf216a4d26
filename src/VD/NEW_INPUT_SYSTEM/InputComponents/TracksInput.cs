/*
 * Turns joystick input into discrete -1, 0 or 1 commands for the left and right tracks of an
 * ITracks component. In Double mode each track has its own axis. In Single mode one stick's
 * forward and sideways axes are combined into a pair of track commands. The serialized jostickMode
 * field selects the mode per instance.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class TracksInput : VehicleComponentInput<ITracks>
	{
		[SerializeField]
		private JostickMode jostickMode = JostickMode.Double;

		public enum JostickMode
		{
			Single,
			Double
		}

		[ActionIdProperty(typeof(RewiredActions))] public int leftTrackInputId = (int)RewiredActions.LeftTrackK;
		[ActionIdProperty(typeof(RewiredActions))] public int rightTrackInputId = (int)RewiredActions.RightTrackK;
		[ActionIdProperty(typeof(RewiredActions))] public int forwardsTrackInputId = (int)RewiredActions.MultipleBodyMovementForwardsK;
		[ActionIdProperty(typeof(RewiredActions))] public int sidewaysTrackInputId = (int)RewiredActions.ManipleBodyMovementSidewaysK;
		public override void Update()
		{
			if (jostickMode == JostickMode.Single)
			{
				GetInputInSingleJostick();
			}
			else
			{
				GetInputInDoubleJostick();
			}
		}

		/// <summary>
		/// Example: forwards 0.8 and sideways 0.7 both step to 1, giving left 1 and right 0. With
		/// forwards at 0, the same sideways input gives left 1 and right -1, turning the tracks in
		/// opposite directions. A centered stick leaves both at 0.
		/// </summary>
		void GetInputInSingleJostick()
		{
			var forwardsInput = inputService.GetAxis(forwardsTrackInputId);
			var sidewaysInput = inputService.GetAxis(sidewaysTrackInputId);

			// Single-stick axes must pass half deflection to count, compared with 0.1 in Double
			// mode.
			var foward = step(forwardsInput, -0.5f, 0.5f);
			var sideways = step(sidewaysInput, -0.5f, 0.5f);

			var left = 0;
			var rigth = 0;

			//Vel. Avance
			if (foward > 0)
			{
				//Vel. Derecha
				if (sideways > 0)
				{
					left = 1;
					rigth = 0;
				}
				//Vel. Izquierda
				else if (sideways < 0)
				{
					left = 0;
					rigth = 1;
				}
				else
				{
					left = 1;
					rigth = 1;
				}
			}

			//Marcha atrás
			else if (foward < 0)
			{
				//Vel. Izq
				if (sideways > 0)
				{
					left = 0;
					rigth = -1;
				}
				//Vel. Derecha
				else if (sideways < 0)
				{
					left = -1;
					rigth = 0;
				}
				else
				{
					left = -1;
					rigth = -1;
				}
			}
			//No hay avance
			else
			{
				//Vel. Derecha
				if (sideways > 0)
				{
					left = 1;
					rigth = -1;
				}
				//Vel. Izq
				else if (sideways < 0)
				{
					left = -1;
					rigth = 1;
				}
			}

			component.SetLeftTrackInput(left);
			component.SetRightTrackInput(rigth);
		}

		void GetInputInDoubleJostick()
		{
			var left = inputService.GetAxis(leftTrackInputId);
			var rigth = inputService.GetAxis(rightTrackInputId);

			var leftTrackInput = step(left, -0.1f, 0.1f);
			var rigthTrackInput = step(rigth, -0.1f, 0.1f);
			component.SetLeftTrackInput(leftTrackInput);
			component.SetRightTrackInput(rigthTrackInput);
		}

		/// <summary>
		/// The comparisons are strict, so a value exactly at a threshold, such as 0.5 in Single
		/// mode, steps to 0.
		/// </summary>
		int step(float value, float minThreshold, float maxThreshold)
		{
			if (value > maxThreshold)
				return 1;
			else if (value < minThreshold)
				return -1;
			else
				return 0;
		}
	}
}
