/*
 * Receives UNLOAD_CARGO network messages on the client and adds their amount to this container's
 * cargo when the cargo type is sand. Initialize must run first, because it stores the service and
 * the handler id that Dispose uses to unregister.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class NetSupportSandContainer : SandContainer {

    [Inject]
    INetworkMessageService netService;

    NetworkMessageID receiveCargoId;

    public void Initialize(INetworkMessageService netService) {
        this.netService = netService;
        receiveCargoId = netService.RegisterClientMessageHandler<UnloadCargoNetMessage>(NetMessageType.UNLOAD_CARGO, ReceiveCargo);
    }

    private void ReceiveCargo(BaseNetMessage netmsg) {
        UnloadCargoNetMessage unloadCargoNetMessage = netmsg as UnloadCargoNetMessage;
        AddCargoIfSand(unloadCargoNetMessage.addedCargo, unloadCargoNetMessage.cargoType);
    }

    void AddCargoIfSand(float _addedCargo, CargoType _cargoType) {
        // Other cargo types arriving under the same message type are dropped.
        if (_cargoType == CargoType.SAND)
            AddCargo(_addedCargo);
    }

    private void Dispose() {
        netService.UnRegisterClientMessageHandler(receiveCargoId);
    }
}
