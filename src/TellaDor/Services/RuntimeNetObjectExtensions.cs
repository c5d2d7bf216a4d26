using TellaDor.Services.Registry;
using UnityEngine;

// Whether a GameObject is a runtime network object: registered on the Network registry, as GameObjectUtils.IsReplayObject
// tells a replay object (used by SimNetworkManager.RegisterSpawnableObject and GameObjectCreationService).
public static class RuntimeNetObjectExtensions
{
    public static bool IsRuntimeNetObject(this GameObject value)
    {
        if (value == null)
            return false;

        RegistrableIdentity registrableIdentity = value.GetComponent<RegistrableIdentity>();
        return ObjectUtil.IsNotNull(registrableIdentity) && registrableIdentity.IsRegistredOnType(RegistryType.Network);
    }
}
