/*
 * Always reports the driving camera type; its register and unregister hooks have empty bodies and
 * do nothing.
 */
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

public class ReplayCameraDescriptor : MonoBehaviour
{
    public CAMERA_TYPES CameraType
    {
        get
        {
            return CAMERA_TYPES.DRIVING_CAMERA;
        }
    }

    protected void RegisterCamera()
    {
    }

    protected void UnregisterCamera()
    {
    }
}
