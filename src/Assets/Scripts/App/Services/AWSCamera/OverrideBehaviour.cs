using System.Collections.Generic;
using UnityEngine;

// The project's per-pivot behaviour override: a pivot carrying it asks the camera service for another camera
// behaviour than the default one when the camera is moved onto it as a pivot of the given type.
namespace TellaDor.Services.AWSCamera
{
    public class OverrideBehaviour : MonoBehaviour
    {
        public List<OverrideBehaviourType> Overrides = new List<OverrideBehaviourType>();

        public OverrideBehaviourType GetOverrideBehaviourType(PIVOT_TYPE pivotType)
        {
            for (int i = 0; i < Overrides.Count; i++)
            {
                if (Overrides[i].PivotType == pivotType)
                    return Overrides[i];
            }
            return new OverrideBehaviourType(pivotType);
        }
    }
}
