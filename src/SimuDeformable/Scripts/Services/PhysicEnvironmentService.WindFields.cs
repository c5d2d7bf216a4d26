using UnityEngine;

// The project's wind manager state: its direction table (menu key and direction vector per wind direction), the
// current direction vector and the wind velocity it gives the drag force manager.
namespace TellaDor.Services
{
    public partial class PhysicEnvironmentService
    {
        public partial class PhysicWindManager
        {
            private MultiKeyDictionary<WindDirection, string, Vector3> directionDict;
            private Vector3 direction;
            private Vector3 velocity;
        }
    }
}
