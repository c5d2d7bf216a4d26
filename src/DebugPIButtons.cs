/*
 * Draws an IMGUI debug panel whose buttons drive the PI/PO camera service. The upper group targets
 * POINT_INSTRUCTOR and the lower group POINT_OF_VIEW, while a toggle makes every action target
 * both. The vehicle model is taken at injection if the vehicle service is ready, otherwise from
 * its ready event. The free-camera buttons stay inert until that model arrives.
 */
using Zenject;
using UnityEngine;
using TellaDor.Services;
using VehicleDynamics;

public class DebugPIButtons : MonoBehaviour
{
    /// <summary>
    /// Not injected, so it must be assigned from outside before any camera button is pressed, or
    /// the call throws NullReferenceException.
    /// </summary>
    public IAWSPIPOCameraService POCameraService;

    private IVehicleService _vehicleService;

    GameObject vehicleGO;

    /// <summary>
    /// While true, every button sends POINT_INSTRUCTOR_AND_POINT_OF_VIEW instead of its own group's
    /// target.
    /// </summary>
    bool clone;

    [Inject]
    void ResolveDependencies(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;

        if(_vehicleService.IsServiceReady)
            vehicleGO = _vehicleService.MainVehicle.Model3D;
        else
            _vehicleService.OnServiceReady += HandleOnServiceReady;
    }

    void HandleOnServiceReady(IService service)
    {
        // Unsubscribing first makes the handler run only once, even if the service signals
        // readiness again.
        _vehicleService.OnServiceReady -= HandleOnServiceReady;

        vehicleGO = _vehicleService.MainVehicle.Model3D;
    }

    void OnGUI()
    {
        // The label reads "Clone in PO" when clone is true and "None" otherwise, and each press
        // flips the flag.
        if(GUI.Button(new Rect(0, 0, 200, 32), (clone ? "Clone in PO" : "None")))
        {
            clone = !clone;
        }
        //Local PI
        if (GUI.Button(new Rect(0, 32, 200, 32), "Instructor PI"))
        {
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_INSTRUCTOR);
        }

        if (GUI.Button(new Rect(0, 64, 200, 32), "Student PI"))
        {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_INSTRUCTOR);
        }

        if (GUI.Button(new Rect(0, 96, 200, 32), "Driving PI"))
        {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_INSTRUCTOR);
        }

        if(GUI.Button(new Rect(200, 96, 200, 32), "Driving Student PI"))
        {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_INSTRUCTOR);
        }

        if (GUI.Button(new Rect(0, 128, 200, 32), "FreeCam PI"))
        {
            // Free camera needs the vehicle model as its target, so the press is ignored until the
            // model is known.
            if (vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_INSTRUCTOR, vehicleGO);
        }

        //Local PO
        if (GUI.Button(new Rect(0, 160, 200, 32), "Instructor PO"))
        {
            // The PO group mirrors the PI group, changing only the default target to
            // POINT_OF_VIEW.
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_OF_VIEW);
        }

        if (GUI.Button(new Rect(0, 192, 200, 32), "Student PO"))
        {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_OF_VIEW);
        }

        if (GUI.Button(new Rect(0, 218, 200, 32), "Driving PO"))
        {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_OF_VIEW);
        }

        if (GUI.Button(new Rect(200, 218, 200, 32), "Driving Student PO"))
        {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_OF_VIEW);
        }

        if (GUI.Button(new Rect(0, 240, 200, 32), "FreeCam PO"))
        {
            if (vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.POINT_INSTRUCTOR_AND_POINT_OF_VIEW : APPLY_ON_CAMERA.POINT_OF_VIEW, vehicleGO);
        }
    }
}
