/*
 * For objects with a RampDescriptor, registers the ramp's object as a networked child, then
 * removes this component.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RampSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return GetComponent<RampDescriptor>() != null;
    }

    protected override void AddBehaviourToGameObject()
    {
        var desc = GetComponent<RampDescriptor>();
        NetGameObjectUtils.AddNetChild(gameObject, desc.ramp.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        // Passing true lets the component be destroyed even on an asset.
        DestroyImmediate(this, true);
    }
}
