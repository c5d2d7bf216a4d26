/*
 * Instantiates every audio prefab listed in a VehicleSounds through a new Zenject sub-container
 * and parents each instance under the given GameObject, always returning true.
 */
using Zenject;
using UnityEngine;

public class VehicleSoundsFactory : IFactory<VehicleSounds, GameObject, bool>
{
	private readonly DiContainer container;

	public VehicleSoundsFactory(DiContainer container)
	{
		this.container = container;
	}

	public bool Create(VehicleSounds param, GameObject parent)
	{
		DiContainer container = this.container.CreateSubContainer();
		foreach (GameObject audioSource in param.audioPieces)
		{
			GameObject audio = container.InstantiatePrefab(audioSource);
			// SetParent without a second argument keeps each instance's world position.
			audio.transform.SetParent(parent.transform);
		}

		return true;
	}
}
