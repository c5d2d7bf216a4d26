/*
 * Base for services that register themselves with a ServiceHelper on construction and log an error
 * when the helper counts more than one instance. The service name defaults to the runtime type's
 * full name, cached on first read, and subclasses supply the readiness events.
 */
using TellaDor.Log;

namespace TellaDor.Services
{
    public abstract class AbstractService : IService
    {
        public const string SERVICE_INITIALIZED_TWICE_ERRMSG = "Service {0} has been instanced twice";


        private ServiceHelper _serviceHelper;
        private bool _thereAreMoreInstances;

        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private string _serviceName;

        protected AbstractService(ServiceHelper serviceHelper)
        {
            _serviceHelper = serviceHelper;
            if(serviceHelper== null) logger.LogError(ServiceName, "ServiceHelper is null");
            // AddInstance returning more than 1 means a duplicate. A second construction that
            // returns 2 logs the error, but the object is still built.
            if (serviceHelper != null && serviceHelper.AddInstance(this) > 1)
                logger.LogError(ServiceName, "There are more than one instance!!!! Check dependencies");
        }

        public virtual string ServiceName
        {
            get
            {
                if (string.IsNullOrEmpty(_serviceName))
                {
                    _serviceName= this.GetType().ToString();
                }
                return _serviceName;
            }
        }

        /// <summary>
        /// This delegates to the helper stored at construction to ask whether this instance was
        /// registered before.
        /// </summary>
        protected bool CheckInstance()
        {
            return _serviceHelper.HasBeenInstancedPreviously(this);
        }

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;
        public virtual bool IsServiceReady { get; protected set; }
    }
}
