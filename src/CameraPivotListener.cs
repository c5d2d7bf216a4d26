/*
 * Shows or hides a camera-number label for one logic camera type. Zenject calls Resolve, which
 * stores the camera and localization services and subscribes to the camera service's pivot-change
 * event. Each event updates the label and panel only when the event's camera matches this
 * listener's type. OnDestroy removes the subscription.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CameraPivotListener : MonoBehaviour
{
    public LOGIC_CAMERAS LogicCameraType;
    public Text labelCameraId;
    public GameObject camNumberPanel;

    private IAWSCameraService _cameraService;
    private ILocalizationService _localizationService;

    [Inject]
    void Resolve (IAWSCameraService cameraService, ILocalizationService localizationService)
    {
        _cameraService = cameraService;

        _localizationService = localizationService;

        _cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
    }

    private void OnDestroy()
    {
        // Null when injection never ran, so there is no subscription to remove.
        if (_cameraService != null)
        {
            _cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
        }
    }

    private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type)
    {
        // A null pivot clears the label whatever the camera type, and leaves the panel as it is.
        if (pivot == null)
        {
            labelCameraId.text = string.Empty;
        }
        else
        {
            if (LogicCameraType == logicCamera.Setting.CameraType)
            {
                // Only external pivots show a number: the pivot id, trimmed, is used as a
                // localization key.
                if (type == PIVOT_TYPE.EXTERNAL && pivot != null)
                {
                    labelCameraId.text = _localizationService.Get(pivot.Id.Trim());

                    camNumberPanel.SetActive(true);
                }
                else
                {
                    labelCameraId.text = string.Empty;

                    camNumberPanel.SetActive(false);
                }
            }
        }
    }
}
