/*
 * Turns PI_EVENT network messages into one-pass button presses on the Rewired custom controller
 * tagged "Net". Initialize builds a map from action id to button element id out of this player's
 * custom controller map. It then subscribes to messages right away if the network is already
 * connected, and again whenever a host starts. ReceiveEvent marks the action in currentStatus. The
 * next input pass presses the mapped button, then resets every entry to false, so the following
 * pass releases it.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using Zenject;
using TellaDor.Services;
using System.Linq;
using TellaDor.Constants;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

/// A custom controller integration that simply generates the axis and buttons to match our custom controller.
public class NetControllerForRewired : CustomControllerForRewired
{
    [Inject]
    private INetworkService netService;

    [Inject]
    private INetworkMessageService netMessageService;

    [Inject]
    private IInputService inputService;

    private Dictionary<int, int> actionIdToButtonElementIdDict;

    /// <summary>
    /// A key stays once its first message arrives; only its value toggles between true and false.
    /// </summary>
    private readonly Dictionary<int, bool> currentStatus = new Dictionary<int, bool>();

    private NetworkMessageID networkMessageId;

    private CustomController NetCustomController
    {
        get { return rewiredController; }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Without a controller tagged "Net" for this player, no map is built and no network
        // subscription is made.
        if (NetCustomController == null)
            return;

        InitMap();
        SubscribeToNet();
    }

    private void SubscribeToNet()
    {
        netService.OnHostStarted += SubscribeMessages;
        netService.OnHostStopped += UnsubscribeMessages;

        if (netService.IsConnected())
            SubscribeMessages();
    }

    private void SubscribeMessages()
    {
        netMessageService.RegisterServerBroadcastOthers<PIEventNetMessage>(NetMessageType.PI_EVENT);
        // The returned id is kept so UnsubscribeMessages can remove this handler.
        networkMessageId = netMessageService.RegisterClientMessageHandler<PIEventNetMessage>(NetMessageType.PI_EVENT, ReceiveEvent);
    }

    private void UnsubscribeMessages()
    {
        netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        netMessageService.UnRegisterServerMessageHandler(NetMessageType.PI_EVENT);
    }

    private void InitMap()
    {
        var map = GetMap(NetCustomController);

        actionIdToButtonElementIdDict = CreateActionIdToButtonElementIdDict(map);
    }

    private ControllerMap GetMap(CustomController controller)
    {
        var allMaps = ReInput.players.GetPlayer(GetPlayerName()).controllers.maps.GetAllMaps(ControllerType.Custom);
        // Picks the first custom map whose controllerId matches this controller, or null when none
        // does.
        return allMaps.FirstOrDefault(map => map.controllerId == controller.id);
    }

    private Dictionary<int, int> CreateActionIdToButtonElementIdDict(ControllerMap map)
    {
        var newDict = new Dictionary<int, int>();

        foreach (var buttonMap in map.ButtonMaps)
        {
            // If two button maps share an action, the later one wins.
            newDict[buttonMap.actionId] = buttonMap.elementIdentifierId;
        }

        return newDict;
    }

    private void ReceiveEvent(MessageBase netMsg)
    {
        var msg = netMsg as PIEventNetMessage;
        currentStatus[msg.actionId] = true;
    }

    public override void Dispose()
    {
        base.Dispose();
        currentStatus.Clear();
    }

    public override void GetInputsFromHardware()
    {
        foreach (var keyValue in currentStatus)
        {
            var actionId = keyValue.Key;
            var value = keyValue.Value;

            // Each queued action id must have a button map, since the Dictionary indexer throws
            // for a missing key.
            var elementId = actionIdToButtonElementIdDict[actionId];
            NetCustomController.SetButtonValueById(elementId, value);
        }

        CollectionUtils.SetValueToAll(currentStatus, false);
    }

    public override string GetControllerName()
    {
        return "Net";
    }
}
