/*
 * Computes the mean position of a list of GameObjects and the greatest distance from it to any
 * member, for gos or a given list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FENVENIA.TreeSystem
{
public class GameObjectGroup : MonoBehaviour {

        public Vector3 CenterOfGroup()
        {
            return CenterOfGroup(gos);
        }

        public float MinRadius()
        {
            return MinRadius(gos);
        }

        public List<GameObject> gos = new List<GameObject>();

        public static Vector3 CenterOfGroup(List<GameObject>gosToCheck)
        {
            Vector3 total = Vector3.zero;

            foreach(GameObject go in gosToCheck)
            {
                total += go.transform.position;
            }

            // An empty list divides by zero, giving NaN components.
            return total / gosToCheck.Count;
        }

        /// <summary>
        /// Returns the largest member distance from the center, so a sphere there with this radius
        /// encloses every member; an empty list returns float.MinValue.
        /// </summary>
        public static float MinRadius(List<GameObject>gosToCheck)
        {
            Vector3 CenterOfG = CenterOfGroup(gosToCheck);
            float maxDist = float.MinValue;

            foreach (GameObject go in gosToCheck)
            {
                float dist = Vector3.Distance(CenterOfG, go.transform.position);
                maxDist = dist > maxDist ? dist : maxDist;
            }

            return maxDist;
        }
    }
}
