/*
 * Replays terrain deformation. LoadData reads records until a -1 index and stores each one, a list
 * of tiles, in RecordData. Play then applies the heights of each dirty tile to the matching
 * DeformableMeshZone. Zones are gathered once in InitPlayer, so InitPlayer must run before Play,
 * and zones created later are not found.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services.Replay {
    public class ReplayDeformableMeshPlayer : ReplayBasePlayer<ReplayMultipleDeformableMeshData> {
        private List<DeformableMeshZone> deformableMeshZones;
        private int length;
        
        /// <summary>
        /// Starts as an empty instance so the first comparison in Play has an object to compare
        /// against; after that it holds the last applied record.
        /// </summary>
        private ReplayMultipleDeformableMeshData _lastData;

        public override void InitPlayer() {
            deformableMeshZones = UnityEngine.Object.FindObjectsOfType<DeformableMeshZone>().ToList();
            _lastData = new ReplayMultipleDeformableMeshData();
        }

        public override void Play(int index) {
            var data = RecordData.Get(index);
            // A record equal to the one already applied is skipped, so staying on the same index
            // across frames does not rebuild meshes.
            if (data.Equals(_lastData)) return;
            
            _lastData = data;
            
            foreach (var deformableMeshsData in data.Tiles) {
                if (!deformableMeshsData.Dirty) {
                    continue;
                }
                DeformableMeshZone deformableMeshZone = deformableMeshZones.FirstOrDefault(dmz =>
                    dmz.Id == deformableMeshsData.ZoneId);
                // A tile whose zone id matches none of the zones found at init is skipped.
                if (ObjectUtil.IsNull(deformableMeshZone)) {
                    continue;
                }
                deformableMeshZone.ArrayMesh[deformableMeshsData.TileIndex]
                    .UpdateMeshByVertexArray(deformableMeshsData.HeightsArray);
            }
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);
            for (int record = reader.ReadInt32(); record != -1; record = reader.ReadInt32()) {
                // The tile count is read again before every record, not once in LoadDefaultData as
                // the transform players do.
                length = reader.ReadInt16();
                var replayData = new ReplayMultipleDeformableMeshData(length);
                replayData.Read(reader);

                RecordData.Add(record, replayData);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy() {
            base.DoDestroy();
            deformableMeshZones?.Clear();
            deformableMeshZones = null;
        }
    }
}
