/*
 * Raises callbacks when the pallet starts or stops touching an object whose MultiTag, found on it
 * or a parent, includes Furniture or Ground. Other tags are ignored.
 */
using Perception;
using System;
using UnityEngine;

public class PalletController : MonoBehaviour
{
    public Action<Collision> OnPalletHitOnGroundOrFurniture;
    public Action<Collision> OnPalletNoHitOnGroundOrFurniture;

    private void OnCollisionEnter(Collision collision)
    {
        // With nothing subscribed, the component lookup is skipped and the null delegate is never
        // invoked.
        if (OnPalletHitOnGroundOrFurniture == null)
            return;

        // A tagged parent counts, so child colliders of tagged furniture or ground also trigger.
        var multiTagGO = collision.gameObject.GetComponentInParent<MultiTag>();

        if (multiTagGO != null)
        {
            if (MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Furniture) ||
                MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Ground))
            {
                OnPalletHitOnGroundOrFurniture(collision);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (OnPalletNoHitOnGroundOrFurniture == null)
            return;

        var multiTagGO = collision.gameObject.GetComponentInParent<MultiTag>();

        if (multiTagGO != null)
        {
            if (MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Furniture) ||
                MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Ground))
            {
                OnPalletNoHitOnGroundOrFurniture(collision);
            }
        }
    }
}
