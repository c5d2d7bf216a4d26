/*
 * Tracks cargo dropped into a remote zone with unlimited capacity. Each change is sent to the
 * server as an UNLOAD_CARGO message and raised locally, in tons, for the sand or rock dumper.
 * Initialize must run before any cargo is set, because it assigns the service used for sending.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;
using TellaDor.Services.Network.Messages;

public class RemoteUnloadZone: CCargoContainer {
    [Inject]
    INetworkMessageService netService;

    public delegate void CargoVariationInZone(float addedCargo, UnloadZone Zone);

    /// <summary>
    /// Starting with an empty handler lets the event be raised without a null check.
    /// </summary>
    public event CargoVariationInZone OnCargoVariationInZone = delegate (float a, UnloadZone b) { };

    public void Initialize(INetworkMessageService netService) {
        this.netService = netService;
        this.netService.RegisterServerBroadcastOthers<UnloadCargoNetMessage>(NetMessageType.UNLOAD_CARGO);
        maxCargo = float.PositiveInfinity;
    }

    float ToTons(float value) {
        return value / 1000.0f;
    }

    public float AddRemoteCargo(float addCargo, CargoType tCargo) {
        // Adds to the current amount: 2000 plus 500 asks for 2500. It returns whatever amount is
        // stored after base.SetCargo.
        SetRemoteCargo(addCargo + _cargo, tCargo);
        return _cargo;
    }
    public void SetRemoteCargo(float newCargo, CargoType tCargo) {
        base.SetCargo(newCargo);
        // Nothing is sent or raised if the amount is unchanged. The message carries the signed
        // change in raw units, while the event gets it divided by 1000, so +500 becomes 0.5.
        if (_prevCargo != _cargo) {
            float addedCargoInTons = ToTons(_cargo - _prevCargo);
            float absCargoVariation = _cargo - _prevCargo;

            netService.ClientSendMessageToServer(NetMessageType.UNLOAD_CARGO, new UnloadCargoNetMessage(absCargoVariation, tCargo));
            if (tCargo == CargoType.SAND)
                OnCargoVariationInZone(addedCargoInTons, UnloadZone.SandDumper);
            if (tCargo == CargoType.ROCK)
                OnCargoVariationInZone(addedCargoInTons, UnloadZone.RockDumper);
        }
    }
}
