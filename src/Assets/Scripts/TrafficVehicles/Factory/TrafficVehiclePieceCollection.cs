/*
 * Serializable description of one traffic vehicle type as three pieces (root, physics and 3D
 * model), tagged with an Id. Setup registers the pieces, starts loading each one through the
 * creation service and counts them down. When none remain, it calls the stored callback with this
 * collection.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

[Serializable]
public class TrafficVehiclePieceCollection : VehicleFactory.GlobalPieceCollection
{
    [SerializeField]
    private VehicleFactory.TrafficVehicleInfo.Id _id;

    public VehicleFactory.TrafficVehicleInfo.Id Id { get => _id; }

    [SerializeField]
    protected VehicleFactory.VehiclePiece _rootPrefab;
    [SerializeField]
    protected VehicleFactory.VehiclePiece _physicsPrefab;
    [SerializeField]
    protected VehicleFactory.VehiclePiece _model3DPrefab;

    public VehicleFactory.VehiclePiece RootPrefab { get => _rootPrefab; }
    public VehicleFactory.VehiclePiece PhysicsPrefab { get => _physicsPrefab; }
    public VehicleFactory.VehiclePiece Model3DPrefab { get => _model3DPrefab; }

    private Action<TrafficVehiclePieceCollection> onVehicleLoaded;


    /// <summary>
    /// Load all pieces and recollect into this collection.
    /// </summary>
    /// <param name="gameObjectCreationService"></param>
    /// <param name="onVehicleLoaded"></param>
    public void Setup(IGameObjectCreationService gameObjectCreationService, Action<TrafficVehiclePieceCollection> onVehicleLoaded)
    {
        RegisterAllPieces();
        // A copy, so removing loaded pieces leaves allPieces intact for Dispose.
        remainingPiecesToBeLoaded = new List<VehicleFactory.VehiclePiece>(allPieces);

        // Stored before loading starts so that pieces finishing during the loop can still trigger
        // it.
        this.onVehicleLoaded = onVehicleLoaded;
        foreach (var piece in this.allPieces)
        {
            piece.SetSpawnServiceAndLoad(gameObjectCreationService, OnPieceLoaded);
        }
    }

    public void Dispose()
    {
        // Nothing to release when allPieces was never set.
        if (this.allPieces == null) return;
        foreach (var piece in this.allPieces)
        {
            piece.Dispose();
        }
    }

    protected override void RegisterAllPieces()
    {
        // Rebuilt on every Setup call, so the list always holds exactly these three entries.
        allPieces = new List<VehicleFactory.VehiclePiece>();
        allPieces.Add(_rootPrefab);
        allPieces.Add(_physicsPrefab);
        allPieces.Add(_model3DPrefab);     
    }

    private void OnPieceLoaded(VehicleFactory.VehiclePiece piece)
    {
        // A piece not in the remaining list is ignored. Once the list is empty, the callback fires
        // on every further call as well.
        if (remainingPiecesToBeLoaded.Contains(piece)) remainingPiecesToBeLoaded.Remove(piece);
        if (remainingPiecesToBeLoaded.Count <= 0 && ObjectUtil.IsNotNull(onVehicleLoaded)) onVehicleLoaded(this);
    }
}
