/*
 * Defines ScriptableObject assets that carry a name, a road-collider flag, normal and hover menu
 * icons and a prefab. ScriptableRouteUI adds an array of traffic vehicle ids.
 */
using System;
using TellaDor.Data;
using UnityEngine;

namespace TrainingManager
{
    [Serializable]  
    public class ScriptableRouteUI : ScriptableUI
    {
        public VehicleFactory.TrafficVehicleInfo.Id[] trafficVehicles;
    }

    [Serializable]
    public class ScriptableUI : ScriptableObject
    {
        public string Name;
        public bool ForceToRoadCollider;
        public Sprite MenuIconNormal;
        public Sprite MenuIconHover;
        public GameObject Prefab;
    }
}
