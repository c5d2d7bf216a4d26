/*
 * Restores at load time which replay objects are the graphic vehicles. LoadDefaultData reads a
 * 32-bit count and that many object ids, then resolves each id through the replay service. It
 * stores the list on the service and hands the first object to the environment components, so it
 * needs at least one id; Play does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayGraphicVehiclePlayer : ReplayBasePlayer<DataTypes.ReplayEmptyData> {
        [Zenject.Inject]
        private TellaDor.Services.EnvironmentService.IEnvironmentComponents _environmentComponents;
        
        [Zenject.Inject]
        private ISceneReplayService _replayService;
        
        public override void InitPlayer() { }

        public override void LoadDefaultData(System.IO.BinaryReader reader) {
            List<GameObject> list = new List<GameObject>();
            var lenght = reader.ReadInt32();
            for (int i = 0; i < lenght; i++) {
                var graphicVehicle = _replayService.GetReplayObjectById(reader.ReadInt32());
                list.Add(graphicVehicle);
            }

            _replayService.GraphicVehicles = list;
            _environmentComponents.SetGraphicVehicle(list[0]);
        }

        public override void Play(int index) { }
    }
}
