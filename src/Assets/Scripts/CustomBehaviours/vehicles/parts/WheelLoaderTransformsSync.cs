/*
 * Registers thirteen moving parts of a wheel loader as networked children of this object through
 * AddNetChild, each with the flag true. These are the axis, piston and link of the boom and bucket
 * cylinders, four bellcrank pieces, and the steering, boom and bucket axes. DefaultConfiguration
 * removes this component again with DestroyImmediate.
 */
using UnityEngine;

class WheelLoaderTransformsSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<WheelLoaderDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // ShouldAddBehaviour only checks that the descriptor exists, so every part reference used
        // below must be assigned.
        WheelLoaderDescriptor wheelLoaderDescriptor = GetComponent<WheelLoaderDescriptor>();
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.boomCylinder.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.boomCylinder.piston.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.boomCylinder.link.gameObject, true);

        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bucketCylinder.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bucketCylinder.piston.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bucketCylinder.link.gameObject, true);

        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bellcrank.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bellcrank.front.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bellcrank.bucketAxis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bellcrank.bucketLink.gameObject, true);

        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.steeringAxis.gameObject, true);

        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.boomAxis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wheelLoaderDescriptor.bucketAxis.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        // Passing true to DestroyImmediate allows destroying the component even when it sits on an
        // asset.
        DestroyImmediate(this, true);
    }
}
