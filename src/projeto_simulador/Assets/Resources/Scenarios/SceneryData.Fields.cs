using UnityEngine;

// The project's scenery data: where pooled objects not in use (traffic, replayed vehicles) are parked, far away.
namespace TellaDor
{
    public partial class SceneryData
    {
        public Vector3 unusedAssetsPosition;
    }
}
