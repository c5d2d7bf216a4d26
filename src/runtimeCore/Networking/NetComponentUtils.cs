using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// Static addition methods for UnityEngine.Networking components.
/// </summary>
public static class NetComponentUtils
{
    /// <summary>
    /// Set default configuration for the NetworkTransformChild component.
    /// 
    /// The <see cref="NetworkTransformChild.sendInterval" /> is 0.03 instead of 0.1.
    /// <remarks>
    /// This should be used instead of configuring manually each component.
    /// </remarks>
    /// </summary>
    /// <param name="netTransfrom">NetworkTransformChild component to configure.</param>
    public static void DefaultNetConfiguration(this NetworkTransformChild netTransfrom)
    {
        netTransfrom.sendInterval = 0.03f;
    }

    /// <summary>
    /// Extended method to prepare the NetworkTransformChild and assign the child
    /// GameObject to transform to instead of assigning always the parent transform.
    /// </summary>
    /// <param name="netTransfrom">NetworkTransformChild component to configure.</param>
    /// <param name="child">Child GameObject that will update positions.</param>
    public static void DefaultNetConfiguration(this NetworkTransformChild netTransfrom, GameObject child)
    {
        DefaultNetConfiguration(netTransfrom);
        netTransfrom.target = child.transform;
    }
}
