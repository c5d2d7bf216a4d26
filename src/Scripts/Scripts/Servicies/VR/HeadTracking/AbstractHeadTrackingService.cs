/*
 * Base for head-tracking services: it reports its runtime class name as the service name and keeps
 * a readiness flag, leaving events, initialization and recentering to subclasses.
 */
namespace TellaDor.Services.VR
{
    public abstract class AbstractHeadTrackingService : IHeadTrackingService
    {
        private bool _IsServiceReady;
        #region IService

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady
        {
            get
            {
                return _IsServiceReady;
            }

            // Only derived classes can change readiness; setting it here raises no OnServiceReady
            // event.
            protected set
            {
                _IsServiceReady = value;
            }
        }

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;


        public abstract void GlobalInitialization();

        #endregion

        #region IHeadTrackingService

        public abstract void ResetCentering();

        #endregion
    }
}
