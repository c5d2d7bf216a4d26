/*
 * Keeps running totals of cargo unloaded into sand, rock, crusher and dumper zones, for other code
 * to read through the ISceneryCargoManager properties. Zenject calls Inject, which registers this
 * object with the orchestrator; the orchestrator later calls InitializeInScene. That method
 * subscribes CargoOperations to every UnloadZoneContainer found in the scene and to the remote
 * unload zone from the mining service. Each cargo event then adds its amount to the total for its
 * zone. Dispose detaches every one of those handlers.
 */
using UnityEngine;

using Zenject;

using TellaDor.Services;

public class SceneryCargoManager : MonoBehaviour, ISceneryCargoManager, IInitializeInScene
{

    /// <summary>
    /// Only read and written through CargoInVehicle; no event handler in this class changes it.
    /// </summary>
    private float _cargoInVehicle;//carga presente dentro do veículo, em operação de enchimento toda carga passa por ela
    private float _cargoFillRate;
    
    private float _sandUnloadedOnDumper;//carga de areia despejada na caçamba
    private float _rocksUnloadedOnDumper;//carga de pedras despejada na caçamba

    private float _sandUnloadedOnGround;//carga de areia despejada no chão
    private float _rocksUnloadedOnGround;//carga de pedras despejada no chão

    private float _materialUnloadedOnCrusher;

    [Inject]
    IMiningOperationsService miningOperations;

	private RemoteUnloadZone remoteZone;
    
    [Inject]
    public void Inject(IOrchestrator o)
    {
        SubscribeToFlow(o);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
    }

    public void InitializeInScene()
    {
        // FindObjectsOfType returns only active objects present at this moment, so containers
        // created later must be passed to SubscribeToCargoOperations by other code.
        UnloadZoneContainer[] zones = FindObjectsOfType(typeof(UnloadZoneContainer)) as UnloadZoneContainer[];

        foreach (UnloadZoneContainer zone in zones)
            SubscribeToCargoOperations(zone);

		// The remote zone is kept in a field so that Dispose can detach the same handler later.
		remoteZone = miningOperations.GetRemoteUnloadZone();

		remoteZone.OnCargoVariationInZone += CargoOperations;
    }

    /// <summary>
    /// Adds addedCargo to the total of the matching zone; for example, 2.5 reported for
    /// UnloadZone.Sand raises SandUnloadedOnGround by 2.5. A zone not listed here is ignored. A
    /// container subscribed twice has its events counted twice.
    /// </summary>
    void CargoOperations(float addedCargo, UnloadZone zone)
    {
        if (zone == UnloadZone.Rocks)
            RocksUnloadedOnGround += addedCargo;

        if (zone == UnloadZone.Sand)
            SandUnloadedOnGround += addedCargo;

        if (zone == UnloadZone.Crusher)
			MaterialUnloadedOnCrusher += addedCargo;

        if (zone == UnloadZone.RockDumper)
            RocksUnloadedOnDumper += addedCargo;

        if (zone == UnloadZone.SandDumper)
            SandUnloadedOnDumper += addedCargo;
    }

	/// <summary>
	/// Records each subscribed container so that Dispose can unsubscribe all of them.
	/// </summary>
	System.Collections.Generic.List<UnloadZoneContainer> unloadZonesList = new System.Collections.Generic.List<UnloadZoneContainer>() ;

    public void SubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
		unloadZonesList.Add (UZContainer);
        UZContainer.OnCargoVariationInZone += CargoOperations;
    }

    public void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        UZContainer.OnCargoVariationInZone -= CargoOperations;
		unloadZonesList.Remove(UZContainer);
    }

    public float CargoInVehicle
    {
        get { return _cargoInVehicle; }
        set { _cargoInVehicle = value; }
    }

    public float SandUnloadedOnDumper
    {
        get { return _sandUnloadedOnDumper; }
        set { _sandUnloadedOnDumper = value; }
    }

    public float RocksUnloadedOnDumper
    {
        get { return _rocksUnloadedOnDumper; }
        set { _rocksUnloadedOnDumper = value; }
    }

    public float SandUnloadedOnGround
    {
        get { return _sandUnloadedOnGround; }
        set { _sandUnloadedOnGround = value; }
    }

    public float RocksUnloadedOnGround
    {
        get { return _rocksUnloadedOnGround; }
        set { _rocksUnloadedOnGround = value; }
    }


    public float MaterialUnloadedOnCrusher
    {
        get { return _materialUnloadedOnCrusher; }
        set { _materialUnloadedOnCrusher = value; }
    }


    public void Dispose()
    {
		// Walks backwards because UnsubscribeToCargoOperations removes the entry from this same
		// list.
		for(int i=unloadZonesList.Count-1;i>=0;i--)
			UnsubscribeToCargoOperations(unloadZonesList[i]);

		remoteZone.OnCargoVariationInZone -= CargoOperations;
    }
}
