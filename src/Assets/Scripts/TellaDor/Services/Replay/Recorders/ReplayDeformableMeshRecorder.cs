/*
 * Records terrain tile changes reported by the mining operations service. Each TileModified event
 * updates or adds a pending entry for its zone and tile and makes HasToRecord true. The next
 * DoRecord writes all pending tiles as one record and clears them, so every record holds only the
 * tiles changed since the previous one.
 */
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.Replay {
    public class ReplayDeformableMeshRecorder : ReplayBaseRecorder {
        /// <summary>
        /// Optional injection: without the service, Init and Dispose skip the event hookup and
        /// ShouldAddRecorder returns false.
        /// </summary>
        [InjectOptional]
        private IMiningOperationsService _miningOperationsService;
        
        private List<ReplayDeformableMeshData> _currentStatus = new List<ReplayDeformableMeshData>();

        private ReplayDeformableMeshData _data;
        private ReplayDeformableMeshData _currentData;

        private bool _hasToRecord;

        public override RecorderID ID {
            get {
                return RecorderID.DEFORMABLEMESH;
            }
        }

        /// <summary>
        /// Nothing is written here; the deformable mesh player reads no default data either.
        /// </summary>
        protected override void WriteDefaultData() { }

        protected override void Init() {
            if(_miningOperationsService!= null) _miningOperationsService.TileModified += MiningOperationsServiceOnTileModified;
        }

        protected override void DoRecord() {
            var data = new ReplayMultipleDeformableMeshData(_currentStatus);
            data.Write(Writer);
            _hasToRecord = false;
            _currentStatus.Clear();
        }

        protected override bool HasToRecord() {
            return _hasToRecord;
        }

        public override bool ShouldAddRecorder() {
            return _miningOperationsService != null && ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration() {
            Rate = 2;
        }

        protected override void Dispose() {
            if(_miningOperationsService!= null) _miningOperationsService.TileModified -= MiningOperationsServiceOnTileModified;
            _currentStatus?.Clear();
            _currentStatus = null;
        }

        private void MiningOperationsServiceOnTileModified(object sender,
            MiningOperationsService.TileModifiedEventArgs args) {
            // Repeated edits of one tile before the next record collapse into a single entry
            // holding the newest heights.
            ReplayDeformableMeshData findData =
                _currentStatus.Find(item => item.ZoneId == args.Zoneid && item.TileIndex == args.TileIndex);
            if (findData != null) {
                findData.HeightsArray = args.HeightsArray;
                findData.Dirty = true;
            }
            else {
                _currentStatus.Add(new ReplayDeformableMeshData(args.Zoneid, args.TileIndex, args.HeightsArray, true));
            }

            // Any edit, new or repeated, arms the next DoRecord.
            _hasToRecord = true;
        }
    }
}
