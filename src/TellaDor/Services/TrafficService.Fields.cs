using System.Collections.Generic;
using UnityEngine;

// The project's traffic service state for entities spawned over the network: where each one (by prefab name) is to be
// placed once it arrives, and the pose found for the next spawn behind or ahead of the user vehicle.
namespace TellaDor.Services
{
    public partial class TrafficService
    {
        private readonly Dictionary<string, TargetTransform> _netSpawningObjects = new Dictionary<string, TargetTransform>();
        private Vector3? _targetposition;
        private Quaternion? _targetrotation;
    }
}
