/*
 * Plays a collision sound for a piece of furniture after setting the audio switch that matches its
 * configured material. A static table maps each material to its switch group. InitManager refills
 * that table, and OnCollisionEnter reads it, so InitManager must run before the first collision.
 * With onlyOneShot set, a coroutine stops the sound after half a second, and FinalizeManager stops
 * any sound still tracked.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using Zenject;

public class FurnitureAudioManager : BaseAudioManager
{
	public enum CollisionMaterial
	{
		Concrete,
		Container,
		Shelving,
		Can,
		Box
	}

	[SerializeField] CollisionMaterial mat;
	[SerializeField] bool onlyOneShot = false;
	PlayingAudioId collisionSound = null;

	static Dictionary<CollisionMaterial, AudioGroupID> matToAudio = new Dictionary<CollisionMaterial, AudioGroupID>();

	protected override void InitManager()
	{
		matToAudio.Clear();
		matToAudio.Add(CollisionMaterial.Box, AudioConstants.Switch.Collision_Material_Box);
		matToAudio.Add(CollisionMaterial.Can, AudioConstants.Switch.Collision_Material_Can);
		matToAudio.Add(CollisionMaterial.Concrete, AudioConstants.Switch.Collision_Material_Concrete);
		matToAudio.Add(CollisionMaterial.Container, AudioConstants.Switch.Collision_Material_Container);
		matToAudio.Add(CollisionMaterial.Shelving, AudioConstants.Switch.Collision_Material_Shelving);
	}

    void OnCollisionEnter(Collision col)
    {
		// Light knocks on boxes and cans play nothing: an impulse magnitude below 0.5 returns
		// before any switch or event is set.
		if ((mat == FurnitureAudioManager.CollisionMaterial.Box || mat == FurnitureAudioManager.CollisionMaterial.Can) && col.impulse.magnitude < 0.5f) return;
        SetSwitch(matToAudio[mat], gameObject);
		if (onlyOneShot)
		{
			// A new sound starts only while collisionSound is null, so further hits are dropped
			// until the tracked sound is cleared.
			if (ObjectUtil.IsNull(collisionSound))
			{
				collisionSound = PlayEvent(AudioConstants.Event.Collision, gameObject);
				StartCoroutine(Co_CoolDown());
			}
		}
		else
			collisionSound = PlayEvent(AudioConstants.Event.Collision, gameObject);
    }

	protected override void FinalizeManager()
	{
		StopEvent(ref collisionSound, true);
	}

	IEnumerator Co_CoolDown()
	{
		yield return new WaitForSeconds(0.5f);
		StopEvent(ref collisionSound, true);

	}
}
