/*
 * Replay player that parents its own GameObject under the graphic vehicle whose registry instance
 * id was recorded. It reads the id from the default data. If the replay service already lists
 * graphic vehicles it attaches at once; otherwise it waits for the service's graphic vehicle
 * event. It plays no per-frame data.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Registry;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayAttachToGraphicVehiclePlayer : ReplayBasePlayer<DataTypes.ReplayEmptyData>
    {
        [Inject]
        ISceneReplayService _replayService;

        int _vehicleId;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _vehicleId = reader.ReadInt32();
            GraphicVehicleReady();
        }

        void GraphicVehicleReady()
        {
            // A null list means the vehicles are not yet available, so the handler is attached; it
            // removes itself on the first event.
            if(_replayService.GraphicVehicles.IsNull())
                 _replayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
            else
                AttachToGraphicVehicle();
        }

        void OnGraphicVehicleReplay()
        {
            _replayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;
            AttachToGraphicVehicle();
        }

        void AttachToGraphicVehicle()
        {
            List<GameObject> gameObjects = _replayService.GraphicVehicles;
            // Every listed vehicle needs a RegistrableIdentity for this lookup. If no id matches,
            // the object is left unattached.
            GameObject goToAttach = gameObjects.Find(s => s.GetComponent<RegistrableIdentity>().InstanceID.Equals(_vehicleId));
            if(goToAttach.IsNull())
                return;
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(goToAttach.transform, this.transform);
        }

        protected override void DoDestroy()
        {
        }

        public override void Play(int index)
        {
        }
    }
}
