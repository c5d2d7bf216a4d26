/*
 * Records environment configuration changes as a queue of snapshots. Init subscribes to the
 * service's configuration event and queues the current configuration, and each later event queues
 * another. Each DoRecord writes the oldest queued snapshot, so several changes between recordings
 * are written over successive recordings instead of being merged.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
    public class ReplayEnvironmentRecorder : ReplayBaseRecorder {
        [Zenject.Inject]
        private TellaDor.Services.EnvironmentService.IEnvironmentService environmentService;

        private Queue<ReplayEnvironmentData> presetsToSave = new Queue<ReplayEnvironmentData>();

        private ReplayEnvironmentData data;

        public override RecorderID ID => RecorderID.ENVIRONMENT;

        protected override void WriteDefaultData() { }
        
        protected override void Init() {
            environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
            SaveInitialStatus();
        }

        protected override void Dispose() {
            environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
        }

        protected override void DoRecord() {
            // Only one snapshot leaves the queue per call; HasToRecord keeps returning true until
            // the queue is empty.
            presetsToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord() {
            return presetsToSave.Count > 0;
        }

        public override bool ShouldAddRecorder() {
            // Skipped when the injected service is a DebugEnvironmentService or when the object
            // lacks a ReplayServicesDescriptor.
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>()) && !(environmentService is DebugEnvironmentService);
        }

        private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration) {
            ReplayEnvironmentData replayEnvironmentData = new ReplayEnvironmentData(environmentConfiguration);
            presetsToSave.Enqueue(replayEnvironmentData);
            data = replayEnvironmentData;
        }

        private void SaveInitialStatus() {
            data = new ReplayEnvironmentData(environmentService.EnvironmentConfig);
            presetsToSave.Enqueue(data);
        }
    }
}
