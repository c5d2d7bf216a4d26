using UnityEngine.Networking;

// The project's event delegates of the camera service (pivot changed, logic camera created, ceiling over the
// driver changed) and of the network service (a connection event).
namespace TellaDor.Services.AWSCamera
{
    public delegate void CameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type);

    public delegate void LogicCameraCreated();

    public delegate void CeilingChanged(bool hasCeiling);
}

namespace TellaDor.Services
{
    public delegate void ConnectionAction(NetworkConnection connection);
}
