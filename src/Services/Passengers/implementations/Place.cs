/*
 * A reservable spot built from a descriptor. Create makes a new GameObject, copies the
 * descriptor's transform onto it and starts the place as free. Reserve and Release flip the IsFree
 * flag that PlaceManager filters on.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	public class Place : MonoBehaviour
	{
		private PlaceDescriptor descriptor;

		public static Place Create(PlaceDescriptor descriptor)
		{
			GameObject go = new GameObject("Place");
			Place place = go.AddComponent<Place>();
			place.Init(descriptor);
			return place;
		}

		public bool IsFree { get; private set; }

		public Vector3 Postion { get { return transform.position; } }
		public Quaternion Rotation { get { return transform.rotation; } }
		public Pose Pose { get { return descriptor.pose; } }

		private void Init(PlaceDescriptor descriptor)
		{
			this.descriptor = descriptor;
			transform.CopyTransform(descriptor.transform);
			// Release is called here so a new place always begins free.
			Release();
		}

		public void Reserve()
		{
			IsFree = false;
			UpdateColor();
		}

		public void Release()
		{
			IsFree = true;
			UpdateColor();
		}

		private void UpdateColor()
		{
		}
	}
}
