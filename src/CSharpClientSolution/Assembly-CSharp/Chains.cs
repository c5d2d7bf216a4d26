/*
 * Exposes a vehicle's left and right chain renderers and its splash collider through IChains.
 * Setting EnabledChains raises OnChains. onEvent turns a network message into the same event when
 * the message is a SingleBoolNetMessage and ignores any other type.
 */
using TellaDor.Kernel;
using System;
using UnityEngine;

public interface IChains
{
    MeshRenderer[] GetVisualLeft { get; }
    MeshRenderer[] GetVisualRight { get; }
    GameObject GetSplashCollider { get; }
}

public class Chains : MonoBehaviour, IChains
{
    [SerializeField]
    private MeshRenderer[] visualLeft;
    [SerializeField]
    private MeshRenderer[] visualRight;
    [SerializeField]
    private GameObject splashCollider;

    public event Action<bool> OnChains;

    private bool enabledChains;

    /// <summary>
    /// The received value goes only to listeners; enabledChains is left unchanged.
    /// </summary>
    private void onEvent(TellaDor.Services.Network.Messages.BaseNetMessage netMsg)
    {
            var message = netMsg as TellaDor.Services.Network.Messages.SingleBoolNetMessage;
            if (ObjectUtil.IsNotNull(OnChains) && ObjectUtil.IsNotNull(message)) OnChains(message.value);
    }

    public MeshRenderer[] GetVisualLeft
    {
        get
        {
            return visualLeft;
        }
    }

    public MeshRenderer[] GetVisualRight
    {
        get
        {
            return visualRight;
        }
    }

    public GameObject GetSplashCollider {
        get
        {
            return splashCollider;
        }
    }

    public bool EnabledChains
    {
        get
        {
            return enabledChains;
        }
        set
        {
            // OnChains fires on every set, even when the value has not changed.
            enabledChains = value;
            if (ObjectUtil.IsNotNull(OnChains)) OnChains(EnabledChains);
        }
    }
}
