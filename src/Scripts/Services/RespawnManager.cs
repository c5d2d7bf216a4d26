using Perception;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Encapsulates methods in charge of managing respawn requests
    /// As they own scene subscriptions, it must be instanced in scene
    /// </summary>
    public class RespawnManager {

        private IVehicleSpawnerService vehicleSpawnerService;
        private IGUIService guiService;
        private RigidBodyObservable[] rigidBodyObservables;
        private PopUpData pdata;

        public RespawnManager(IVehicleSpawnerService vehicleSpawner, IGUIService gService)
        {
            vehicleSpawnerService = vehicleSpawner;
            guiService = gService;

            rigidBodyObservables = GameObject.FindObjectsOfType<RigidBodyObservable>();

            InitManagerMessages();
            SubscribeToRestrictedAreas();
        }

        /// <summary>
        /// Subscribes to areas tagged as novalid
        /// </summary>
        private void SubscribeToRestrictedAreas()
        {
            for (int i = 0; i < rigidBodyObservables.Length; i++)
            {
                if (rigidBodyObservables[i].gameObject.GetComponent<MultiTag>() != null && rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().ContainsTag(Tags.RestrictedArea))
                {
                    rigidBodyObservables[i].OnTriggerEnterObserver += OnTriggerEnterToRestrictedArea;
                }
            }
        }

        /// <summary>
        /// When vehicle enters an object tagged as noValid area
        /// </summary>
        /// <param name="col">The collider  entering to this game object area</param>
        /// <param name="self">Case of rigid body observables: triggered observable in unity scene</param>
        private void OnTriggerEnterToRestrictedArea(Collider col, GameObject self)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle") && col.isTrigger)
            {
                ShowRespawnPopup();
                vehicleSpawnerService.SpawnToTheNearestPoint();
            }
        }

        /// <summary>
        /// Unsubscribes to areas tagged as novalid
        /// </summary>
        private void UnsubscribeToRestrictedAreas()
        {
            for (int i = 0; i < rigidBodyObservables.Length; i++)
            {
                if (rigidBodyObservables[i].gameObject.GetComponent<MultiTag>() != null && rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().ContainsTag(Tags.RestrictedArea))
                {
                    rigidBodyObservables[i].OnTriggerEnterObserver -= OnTriggerEnterToRestrictedArea;
                }
            }
        }

        /// <summary>
        /// Finalization method
        /// </summary>
        public void Finalize()
        {
            UnsubscribeToRestrictedAreas();
            rigidBodyObservables = null;
            pdata = null;
        }

        /// <summary>
        /// Initializes the PopUp message
        /// </summary>
        private void InitManagerMessages()
        {
            pdata = ScriptableObject.CreateInstance<PopUpData>();
            pdata.title = "Locution_0074";
            pdata.message = "Locution_1572";
            pdata.closeAt = 4;
            pdata.hideScreenOnShow = false;
            pdata.autoClose = true;
        }

        /// <summary>
        /// Shows the respawn PopUp
        /// </summary>
        private void ShowRespawnPopup()
        {
            guiService.ShowPopup(pdata, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }

    }
}
