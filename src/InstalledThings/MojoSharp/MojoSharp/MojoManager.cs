/*
 * Creates and initializes the Context in Awake and registers every active SmartObject found in the
 * scene, so smart objects can be looked up by name once Awake has run.
 */
using MojoSharp.Context;
using MojoSharp.Machine;
using MojoSharp.SmartObjects;
using UnityEngine;

namespace MojoSharp
{
	[RequireComponent(typeof(MainThreadHelper))]
	public class MojoManager : MonoBehaviour
	{
		public Context.Context Context { get; private set; }

		public MainThreadHelper mainThreadHelper;

		public void Awake()
		{
			Context = new Context.Context();
			Context.Init();
			mainThreadHelper = GetComponent<MainThreadHelper>();

			var smartObjects = FindObjectsOfType<SmartObject>();
			foreach (var so in smartObjects)
			{
				Context.AddSmartObject(so);
			}
		}
	}
}
