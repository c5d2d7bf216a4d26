/*
 * Zenject factory for the Infractions component. Each Create call builds a child container,
 * instantiates the prefab bound with id "infractions" inside it, and attaches the object under
 * "Events".
 */
using TellaDor.Services;
using UnityEngine;
using System.IO;
using TellaDor.Services.LangManager;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services
{
public class InfractionFactory :IFactory<Infractions>
{
	readonly DiContainer _container;
	readonly Infractions _infractionsPrefab;

	public InfractionFactory(DiContainer container, [Inject(Id = "infractions")] Infractions infractionsPrefab)
	{
		_container = container;
		_infractionsPrefab = infractionsPrefab;
    }

	Infractions IFactory<Infractions>.Create()
	{
        var subContainer = _container.CreateSubContainer();
        var go =  subContainer.InstantiatePrefab(_infractionsPrefab);
		go.transform.AddTransformTo ("Events");
		// The component is taken from the new instance, not from the injected prefab.
		return go.GetComponent<Infractions> ();
	}
}
}
