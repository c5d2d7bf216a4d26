/*
 * Zenject signal types. Four carry no data, and two carry a value when fired: a float for
 * CameraSliderZoom and a bool for CameraEnableMovement.
 */
using Zenject;

namespace TrainingManager.Signals
{
    public class StartExerciseAssetSignal : Signal<StartExerciseAssetSignal>
    {
    }

    public class Camera2DModeSignal : Signal<Camera2DModeSignal>
    {
    }

    public class Camera3DModeSignal : Signal<Camera3DModeSignal>
    {
    }

    public class CameraOrthoModeSignal : Signal<CameraOrthoModeSignal>
    {
    }

    //Camera Zoom
    public class CameraSliderZoom : Signal<CameraSliderZoom, float>
    {
    }

    public class CameraEnableMovement : Signal<CameraEnableMovement, bool>
    {
    }
}
