using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The project's collider lookup: the solid (non-trigger) colliders of a transform and its children.
namespace Assets.tellador.CommonTools.Utils
{
    public static class SolidColliderExtensions
    {
        public static IEnumerable<Collider> GetSolidColliders(this Transform transform)
        {
            return transform.GetComponentsInChildren<Collider>(true).Where(collider => !collider.isTrigger);
        }
    }
}
