// Common part of the vehicle factories: loads the pieces of one collection through IGameObjectCreationService and spawns them.
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
	public abstract class BasePieceFactory
	{
		protected readonly DiContainer container;
		readonly GlobalPieceCollection pieceCollection;
		List<VehiclePiece> pieces = new List<VehiclePiece>();
		Action onLoaded;
		bool setupDone;
		bool notified;

		public bool IsPIVehicle { get; set; }

		protected BasePieceFactory(GlobalPieceCollection pieceCollection, DiContainer container)
		{
			this.pieceCollection = pieceCollection;
			this.container = container;
		}

		// Loads every piece; onLoaded is called once all of them are loaded.
		public void Setup(IGameObjectCreationService gameObjectCreationService, Action onLoaded)
		{
			this.onLoaded = onLoaded;
			notified = false;
			pieces = pieceCollection != null ? pieceCollection.GetPieces().ToList() : new List<VehiclePiece>();
			setupDone = true;
			if (pieces.Count == 0)
			{
				NotifyLoaded();
				return;
			}
			foreach (var piece in pieces.ToList())
				piece.SetSpawnServiceAndLoad(gameObjectCreationService, OnPieceLoaded);
		}

		void OnPieceLoaded(VehiclePiece piece)
		{
			if (IsReady())
				NotifyLoaded();
		}

		// A piece may load again later (a bundle asset fetched anew): the factory tells it is loaded once per setup.
		void NotifyLoaded()
		{
			if (notified) return;
			notified = true;
			onLoaded?.Invoke();
		}

		public bool IsReady()
		{
			return setupDone && pieces.TrueForAll(piece => piece.IsLoaded());
		}

		public void Dispose()
		{
			pieces.ForEach(piece => piece.Dispose());
			pieces.Clear();
			setupDone = false;
			onLoaded = null;
		}

		// A piece that is not set, or set to be instantiated from nothing, gives nothing.
		protected T Spawn<T>(VehiclePiece piece) where T : class
		{
			if (piece == null || piece.instantiateFrom == VehiclePiece.InstantiateFrom.None)
				return null;
			return piece.Get<T>();
		}
	}
}
