using UnityEngine;

// The project's scenery data: where pooled objects not in use (traffic, replayed vehicles) are parked, far away,
// and the centre of the scenery.
namespace TellaDor
{
    public partial class SceneryData
    {
        public Vector3 unusedAssetsPosition;

        [Tooltip("Centre of the scenery (the minimap is centred on it).")]
        public Vector3 SceneryCentre;
    }
}
