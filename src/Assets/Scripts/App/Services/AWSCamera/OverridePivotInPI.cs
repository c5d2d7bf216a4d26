/*
 * Listens for camera pivot changes from the PI/PO camera service and, when the changed pivot has
 * the same Id as the Pivot on this object, applies the camera behaviour and setting configured for
 * that pivot type. It does this only in replay or instructor mode. Resolve injects the services,
 * subscribes to pivot changes and reads a vehicle object, waiting for the vehicle service if it is
 * not ready yet. The handler looks up an entry in Pivots and hands it to the camera system.
 * OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using TellaDor.Log;
using Zenject;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using TellaDor.Services.PlayerInputService;

namespace TellaDor.Services.AWSCamera
{
    [RequireComponent(typeof(Pivot))]
    public class OverridePivotInPI : MonoBehaviour
    {
        private const string logTag = nameof(OverridePivotInPI);
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        /// <summary>
        /// The pivots.
        /// </summary>
        [HideInInspector] public List<OverridePivotInPIType> Pivots = new List<OverridePivotInPIType>();
        private IAWSPIPOCameraService _pipoCameraService;
        private IAWSCameraSystem _cameraSystem;
        private VehicleDynamics.IVehicleService _vehicleService;
        private GameObject vehicleGO;
        private Pivot localPivot;

        #region MonoBehaviour events

        private void Awake()
        {
            // RequireComponent guarantees a Pivot on this object, so its Id can be compared with
            // the Id of each changed pivot.
            localPivot = GetComponent<Pivot>();
        }

        [Inject]
        private void Resolve([InjectOptional] IAWSPIPOCameraService pipoCameraService, VehicleDynamics.IVehicleService vehicleService, IAWSCameraSystem cameraSystem,
            TellaDor.SimulatorModes.ISimulatorModes simMode)
        {
            // Outside replay and instructor modes this returns before any field is set, so no
            // event is subscribed and OnDestroy has nothing to remove.
            if (!simMode.IsReplayMode() && !simMode.IsInstructorMode()) return;
            _pipoCameraService = pipoCameraService;
            _cameraSystem = cameraSystem;
            _vehicleService = vehicleService;
            // If the vehicle service is ready, the first child of the object holding
            // PICameraPivotDescritor in the main vehicle is read now; otherwise the read waits for
            // OnServiceReady.
            if (_vehicleService.IsServiceReady)
            {
                vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0)
                    .gameObject;
            }
            else
                _vehicleService.OnServiceReady += HandleOnServiceReady;

            // The service is an optional injection, so without it no pivot changes ever reach this
            // component.
            if (_pipoCameraService != null)
            {
                _pipoCameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
            }
        }

        private void HandleOnServiceReady(TellaDor.Services.IService service)
        {
            // Unsubscribing first makes this handler run only once.
            _vehicleService.OnServiceReady -= HandleOnServiceReady;
            vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0)
                .gameObject;
        }

        private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type)
        {
            // Events for other pivots are ignored because only an Id equal to the local pivot's Id
            // passes.
            if (pivot != null && localPivot != null && pivot.Id == localPivot.Id)
            {
                var pivotInfo = GetOverridePivotTypeInfo(type);
                // PI and PI_EXTERNAL cameras take OverridePICameraSetting, while PO and
                // PO_EXTERNAL take OverridePOCameraSetting. Other camera types, or a type with no
                // entry in Pivots, change nothing.
                if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI_EXTERNAL)
                {
                    if (pivotInfo != null)
                    {
                        logger.Log(logTag, string.Format("Apply using [{0}] in pivot [{1}-{2}] in PI",
                            pivotInfo.OverridePICameraSetting, pivot.Id,
                            type));
                        _cameraSystem.ApplyUsing(logicCamera, pivot, pivotInfo.OverrideCameraBehaviour, pivot.gameObject,
                            pivotInfo.OverridePICameraSetting);
                    }
                }

                if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO_EXTERNAL)
                {
                    if (pivotInfo != null)
                    {
                        logger.Log(logTag, string.Format("Apply using [{0}] in pivot [{1}-{2}] in PO",
                            pivotInfo.OverridePOCameraSetting, pivot.Id,
                            type));
                        _cameraSystem.ApplyUsing(logicCamera, pivot, pivotInfo.OverrideCameraBehaviour, pivot.gameObject,
                            pivotInfo.OverridePOCameraSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first entry whose pivotType matches, so a later duplicate
        /// is never used. Returns null when nothing matches.
        /// </summary>
        private OverridePivotInPIType GetOverridePivotTypeInfo(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                    return Pivots[i];
            }

            return null;
        }

        /// <summary>
        /// Removing the handler stops the service from calling into this component after it is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (_pipoCameraService != null)
                _pipoCameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
        }

        #endregion
    }
}
