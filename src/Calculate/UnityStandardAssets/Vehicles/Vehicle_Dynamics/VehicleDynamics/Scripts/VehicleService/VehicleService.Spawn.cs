// The other half of the partial VehicleService: the spawn signal by position and rotation that Construct stores and listens to.
using TellaDor.Signals;

namespace VehicleDynamics
{
    public partial class VehicleService
    {
        private SpawnRequestedSignalByVectorQuaternion _spawnRequestedSignalByVectorQuaternion;
    }
}
