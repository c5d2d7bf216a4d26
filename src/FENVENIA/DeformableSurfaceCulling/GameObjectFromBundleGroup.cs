/*
 * Computes a centroid and an enclosing radius for a list of GameObjects, either a given list or
 * the gos field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FENVENIA.DeformableSurfaceCulling
{
    public class GameObjectFromBundleGroup : MonoBehaviour
    {
        public List<GameObject> gos = new List<GameObject>();

        public Vector3 CenterOfGroup() { return CenterOfGroup(gos); }

        public float MinRadius() { return MinRadius(gos); }

        public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
        {
            Vector3 center = Vector3.zero;

            foreach (GameObject go in gosToCheck)
            {
                center += go.transform.position;
            }

            // Plain average of positions; an empty list divides by zero and yields NaN components.
            return center / gosToCheck.Count;
        }

        /// <summary>
        /// Returns the largest distance from the centroid, the smallest radius of a
        /// centroid-centred sphere holding all positions; e.g. objects at x 0 and x 4 give centre x
        /// 2 and radius 2.
        /// </summary>
        public static float MinRadius(List<GameObject> gosToCheck)
        {
            Vector3 center = CenterOfGroup(gosToCheck);
            float maxDist = float.MinValue;

            foreach (GameObject go in gosToCheck)
            {
                float distance = Vector3.Distance(center, go.transform.position);
                maxDist = distance > maxDist ? distance : maxDist;
            }

            return maxDist;
        }
    }
}
