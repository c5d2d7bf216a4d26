/*
 * Moves this object to the calibrated local position stored for its piece once the scene VR
 * service is ready. On injection it handles readiness at once or subscribes to OnServiceReady.
 */
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

public class CalibrableObject : MonoBehaviour
{
    public enum CalibrablePiece { Wheel, Handlers, Throne };
    public CalibrablePiece piece;
    IGlobalVRService globalVrService;
    ISceneVRService vrService;

    public static Vector3 INVALID_POSITION = new Vector3(5000, 5000, 5000);

    [Inject]
    void OnInject(ISceneVRService vrService, IGlobalVRService globalVrService)
    {
        this.vrService = vrService;
        this.globalVrService = globalVrService;

        if (vrService.IsServiceReady)
            OnVrReady(null);
        else
            vrService.OnServiceReady += OnVrReady;
    }

    void OnVrReady(TellaDor.Services.IService service)
    {
        // A null argument marks the direct call from OnInject, where nothing was subscribed.
        if (service != null)
            vrService.OnServiceReady -= OnVrReady;

        Vector3 calibratedPosition = globalVrService.GetCalibratedPosition(piece);
        // If the returned position equals INVALID_POSITION, the current position is left
        // unchanged.
        if (calibratedPosition != INVALID_POSITION)
            ApplyValue(calibratedPosition);
    }

    public void ApplyValue(Vector3 position)
    {
        this.transform.localPosition = position;
    }
}
