/*
 * Flags cargo still landing on the dumper while it is leaving. It works only in scenes with a
 * mining operations service, which is injected as optional; without one, Init returns early and
 * the component stays disabled. Each frame compares the sand and rock totals reported by the
 * scenery cargo manager with last frame's, and any change counts as still unloading. That,
 * combined with DumperIsLeaving, is fed to a FilteredSignalEdge whose OnHigh raises the
 * infraction.
 */
namespace TellaDor.Services.Infraction
{
    using Zenject;

    public class UnloadWhileMovingInfraction : InfractionMonobehaviour
    {
        #region Attributes
        float prevSandUnloadedOnDumper;
        float prevRocksUnloadedOnDumper;
        #endregion

        #region Components
        FilteredSignalEdge flankedUnloadWhileMoving;
        #endregion

        #region Services
        IMiningOperationsService miningOperationService;
        ISceneryCargoManager sceneryCargoManager;
        CargoDumperSpawnerManager dumperSpawner;

        IOrchestrator _orchestrator;
        #endregion

        #region Injections
        [Inject] void Inject(
            [InjectOptional] IMiningOperationsService miningOperationService,
            IOrchestrator orchestrator)
        {
            this.miningOperationService = miningOperationService;
            _orchestrator = orchestrator;
            // Stays disabled unless Init finds the mining service and re-enables it.
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            // Without the service, the edge is never created, so IsInfringing returns false and
            // Dispose skips unhooking.
            if (miningOperationService == null)
                return;

            flankedUnloadWhileMoving = new FilteredSignalEdge(0.1f, 0.1f);
            flankedUnloadWhileMoving.OnHigh += OnUnloadWhileMovingDetected;

            sceneryCargoManager = miningOperationService.GetCargoManager();
            dumperSpawner = miningOperationService.GetCargoDumperSpawnerManager();

            // Seeding with the current totals keeps the first Update from treating totals gathered
            // earlier as a fresh change.
            prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
            prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;

            enabled = true;
            _initialized = true;
        }

        void OnUnloadWhileMovingDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            var leaving = dumperSpawner.DumperIsLeaving;

            // A change in either total, in either direction, counts; the exact float comparison
            // catches any difference. For example, sand going from 120.0 to 120.5 with rocks
            // unchanged gives true.
            var stillUnloading =
                sceneryCargoManager.SandUnloadedOnDumper != prevSandUnloadedOnDumper ||
                sceneryCargoManager.RocksUnloadedOnDumper != prevRocksUnloadedOnDumper;

            // Leaving without any change, or unloading while not leaving, both give false.
            var condition = leaving && stillUnloading;

            flankedUnloadWhileMoving.Update(condition);

            // Stored after feeding the edge so the next frame compares against this one.
            prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
            prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;
        }

        public override bool IsInfringing()
        {
            return (flankedUnloadWhileMoving != null) && flankedUnloadWhileMoving.RawSignal;
        }

        public override void Dispose()
        {
            // Also checks for null because the edge is only created when the mining service was
            // present.
            if (_initialized && flankedUnloadWhileMoving != null)
                flankedUnloadWhileMoving.OnHigh -= OnUnloadWhileMovingDetected;   
            base.Dispose();
        }
    }
}
