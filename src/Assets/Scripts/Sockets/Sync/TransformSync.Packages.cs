// The other half of the partial TransformSync: the transforms received for the package being built, and what a package holds.
using System.Collections.Generic;
using UnityEngine;

public partial class TransformSync
{
	// One entry per synchronized transform, filled as the transforms arrive and copied when the stream of a package ends.
	List<TransformPackage> tempPackages = new List<TransformPackage>();

	public struct TransformPackage
	{
		public int Index;
		public Vector3 Position;
		public Quaternion Rotation;

		public TransformPackage(int index, Vector3 position, Quaternion rotation)
		{
			Index = index;
			Position = position;
			Rotation = rotation;
		}
	}

	partial class InterpolationPackage
	{
		public List<TransformPackage> packages;
	}
}
