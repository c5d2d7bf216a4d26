using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityObject = UnityEngine.Object;

namespace TellaDor.Services.Replay
{
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	[Obsolete]
    public class ReplayIdentity : MonoBehaviour, IEquatable<ReplayIdentity>
    {
		[SerializeField] string m_GUID;
		private int _intanceID;

		public int InstanceID
		{
			get { return _intanceID; }
			set { _intanceID = value; }
		}

		/// <summary>
		/// The unique ID the editor assigned to us.
		/// </summary>
		public string ReplayID
		{
			get { return m_GUID; }
		}

		public bool cleanOnReplay;
    	
		public bool CleanOnReplay
		{
			get { return cleanOnReplay; }
			set { cleanOnReplay = value; }
		}

		/// <summary>
		/// Two identities are equal when their replay IDs match.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>bool.</returns>
		public bool Equals(ReplayIdentity other)
		{
			if (other == null)
				return false;
			return (ReplayID == other.ReplayID);
		}

		private void Awake()
		{
			InstanceID = GetHashCode();
		}
	}
}
