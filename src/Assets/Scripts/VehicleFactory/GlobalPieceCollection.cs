// Base of every piece collection of the vehicle factory: the pieces (prefabs or bundle assets) it lists, found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VehicleFactory
{
	[Serializable]
	public abstract class GlobalPieceCollection
	{
		// The pieces a loading collection registers, and those of them still being loaded.
		protected List<VehiclePiece> allPieces;
		protected List<VehiclePiece> remainingPiecesToBeLoaded;

		// By default every set VehiclePiece field; a collection may list its pieces itself.
		protected virtual void RegisterAllPieces()
		{
			allPieces = new List<VehiclePiece>(GetPieces());
		}

		// Every VehiclePiece field of the collection (declared in it or in its bases) that is set.
		public IEnumerable<VehiclePiece> GetPieces()
		{
			var fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (var field in fields)
			{
				if (field.FieldType != typeof(VehiclePiece)) continue;
				var piece = field.GetValue(this) as VehiclePiece;
				if (piece != null) yield return piece;
			}
		}
	}
}
