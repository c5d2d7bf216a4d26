/*
 * Drives every Animator under a passenger in step, so one call sets the same parameter on all of
 * them. Enum parameters map to hashed animator parameter names. Bool and float changes raise
 * events after being applied. Init must run before the setters, because the animator array is only
 * filled there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	public class PassengerAnimationController : MonoBehaviour, IPassengerAnimationController
	{
		/// <summary>
		/// Filled by Init from all child Animators, and stays null until then.
		/// </summary>
		private Animator[] animators;
		private PassengerDescriptor passenger;

		public enum PassengerParameter
		{
			AscendingStairs,
			Sitting,
			Validate,
			Speed,
			Pointing,
			Grabbing,
			WalkType,
			Handicap
		}

		public event Action<PassengerParameter, bool> OnBoolParameterChanged;
		public event Action<PassengerParameter, float> OnFloatParameterChanged;

		private bool readyAnimator = false;
		/// <summary>
		/// A static cache shared by every instance and built once. Each enum name must match an
		/// animator parameter name, because the hash comes from the enum's ToString.
		/// </summary>
		private static Dictionary<PassengerParameter, int> parameterToHash;
		private Pose lastPose;

		public void Setup(PassengerDescriptor descriptor, PassengerType type)
		{
			Init();
		}

		public void OnEnable()
		{
			if (!readyAnimator)
				return;

			// One random normalized start time is shared by this passenger's animators. Each
			// re-enable therefore jumps them straight into Idle together, at a point that differs
			// between passengers.
			var time = UnityEngine.Random.Range(0.0f, 1.0f);

			foreach (var animator in animators)
			{
				animator.CrossFade("Idle", 0.0f, -1, time);
			}
		}

		public void Init()
		{
			CreateDict();
			animators = GetComponentsInChildren<Animator>();
			passenger = GetComponent<PassengerDescriptor>();
			// Registers itself on the descriptor, so code holding the PassengerDescriptor can
			// reach this controller through Animation.
			passenger.Animation = this;
			readyAnimator = true;
			if (passenger._passengerType == PassengerType.Handicapped)
			{
				SetHandicapped();
			}
		}

		private void CreateDict()
		{
			if (parameterToHash != null)
				return;
			parameterToHash = new Dictionary<PassengerParameter, int>();

			foreach (PassengerParameter passengerParameter in Enum.GetValues(typeof(PassengerParameter)))
			{
				var hash = Animator.StringToHash(passengerParameter.ToString());
				parameterToHash.Add(passengerParameter, hash);
			}
		}

		public void SetBool(PassengerParameter param, bool value)
		{
			foreach (var animator in animators)
			{
				if(animator.isActiveAndEnabled)
					animator.SetBool(parameterToHash[param], value);
			}
			
			if(ObjectUtil.IsNotNull(OnBoolParameterChanged))
				OnBoolParameterChanged.Invoke(param, value);
		}

		public void SetFloat(PassengerParameter param, float value)
		{
			foreach (var animator in animators)
			{
				if(animator.isActiveAndEnabled)
					animator.SetFloat(parameterToHash[param], value);
			}

			// Any positive speed re-rolls WalkType. The integer Random.Range excludes its upper
			// bound, so with _walkTypes = 4 the value is 0, 1 or 2.
			if (param == PassengerParameter.Speed && value > 0)
			{
				SetInteger(PassengerParameter.WalkType, UnityEngine.Random.Range(0, passenger._walkTypes-1));
			}
			
			if(ObjectUtil.IsNotNull(OnFloatParameterChanged))
				OnFloatParameterChanged.Invoke(param, value);
		}

		public void SetInteger(PassengerParameter param, int value)
		{
			foreach (var animator in animators)
			{
				// Uses the string name rather than the cached hash, and raises no event.
				if(animator.isActiveAndEnabled)
					animator.SetInteger(param.ToString(), value);
			}
		}

		public void Set(Pose pose)
		{
			if (pose == Pose.Seat)
				SitDown();
			else
				StandUp();
			// Remembered so SetLastPose can reapply it later, as the descriptor does after a
			// vehicle spawn.
			lastPose = pose;
		}

		public void SetLastPose()
		{
			if (lastPose == Pose.Seat)
				SitDown();
			else
				StandUp();
		}

		public void SitDown()
		{
			SetBool(PassengerParameter.Sitting, true);
		}

		public void StandUp()
		{
			SetBool(PassengerParameter.Sitting, false);
		}

		public void Halt()
		{
			// Invoke looks DelayedHalt up by name after a random 0–1 second delay, so that method
			// must keep its name and stay on this component.
			Invoke("DelayedHalt", UnityEngine.Random.Range(0.0f, 1.0f));
		}

		public void StopHalt()
		{
			SetBool(PassengerParameter.Pointing, false);
		}

		public void Grab()
		{
			SetBool(PassengerParameter.Grabbing, true);
		}

		public void DelayedHalt()
		{
			SetBool(PassengerParameter.Pointing, true);
		}
		
		public void SetHandicapped()
		{
			SetBool(PassengerParameter.Handicap, true);
		}

		public void Rebind()
		{
			foreach (var animator in animators)
			{
				animator.Rebind();
			}
		}

		public int GetFullHash()
		{
			// Returns 0 before Init. Afterwards it reads only the first animator's layer 0.
			if(!readyAnimator )
				return 0;
			
			return animators[0].GetCurrentAnimatorStateInfo(0).fullPathHash;
		}

		public void PlayInFixedTime(int stateNameHash, float fixedTime)
		{
			foreach (var animator in animators)
			{
				// Layer -1 lets each animator find the layer that holds the state.
				animator.PlayInFixedTime(stateNameHash, -1, fixedTime);
			}
		}

		public void SetEnable(bool isEnable)
		{
			foreach (var animator in animators)
			{
				animator.enabled = isEnable;
			}
		}
	}
}
