using TellaDor.Configuration;
using TellaDor.Exceptions;
using UnityEngine;
using Zenject;
using TellaDor.Services.Simfleet;
using System.Net;
using System.Net.Sockets;
using System;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Log;

namespace TellaDor.Services
{
    /// <summary>
    /// Service that represents the current interface with the Simfleet
    /// System, unfortunatly it's just a pass through service to Cerberus.
    /// </summary>
    public class SimFleetService : ISimFleetService
    {
        #region Injected
        /// <summary>
        /// System Configuration
        /// </summary>
        [Inject]
        IConfiguration Configuration { get; set; }
        /// <summary>
        /// ContextService singleton
        /// </summary>
        [Inject]
        private IContextService ContextService { get; set; }
        /// <summary>
        /// A error resolver to avoid other dependencies on
        /// the webservices and simplify the resolution of them
        /// </summary>
        [Inject]
        ErrorResolver errorresolver { get; set; }

        /// <summary>
        /// A class to handle different kind of errors and place them into a list
        /// </summary>
        [Inject]
        IErrorHandler errorHandler { get; set; }
        #endregion 

        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(SimFleetService).Name.ToString();

        private ICerberus cerberus;


        #region Service Attributes
        /// <summary>
        /// A public property that gets the service Name.
        /// </summary>
        /// <value>The service name.</value>
        public string ServiceName { get; private set; }
        /// <summary>
        /// A value that states if the service is or is not usable.
        /// </summary>
        public bool IsServiceReady
        {
            get;
            private set;
        }

        #endregion
        #region Result Events
        /// <summary>
        /// Events raised  when the treatCheckSimResult finishes, the result procesed
        /// </summary>
        public event SimFleetOperationResult OnCheckSimResult;

        /// <summary>
        /// Events raised  when the treatHWIdResult finishes, the result procesed
        /// </summary>
        public event SimFleetOperationResult OnHWIdResult;
        /// <summary>
        /// Events raised  when the treatSerialNumberResult finishes, the result procesed
        /// </summary>
        public event SimFleetOperationResult OnSerialNumberResult;
        #endregion

        #region Service Events
        /// <summary>
        /// Events declaration to define the event raised when the service is ready to be used.
        /// </summary>
        public event ServiceReady OnServiceReady;
        /// <summary>
        /// Events declaration to define the event raised when the service fails to be started.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed;
        #endregion

        #region Public Functions
        public string HWID { get { return cerberus.GetHWIDfromHWID(); } }

        public string SerialNumber { get { return cerberus.GetSerialNumberfromSerialNumber(); } }

        public string IP { get { return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToString();} }

        public string CheckSimSerialNumber { get { return cerberus.GetStrParameter("SERIAL_NUMBER"); } }

        /// <summary>
        /// Initialization method of the service. 
        /// </summary>
        public void GlobalInitialization()
        {
            if (!IsServiceReady)
            {
                try
                {
                    cerberus = new Cerberus(Configuration);
                    IsServiceReady = true;
                    if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
                }
                catch (SMKException exc)
                {
                    if (ObjectUtil.IsNotNull(OnServiceFailed))
                    {
                        OnServiceFailed(this, (int)ErrorDomain.CERBERUS, (int)ErrorCode.CERBERUS_FAILED_TO_CREATE_CERBERUS, exc.Message);
                    }
                }
            }
        }
        protected void TreatHWIdResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(OnHWIdResult))
            {
                OnHWIdResult(result);
            }
        }

        protected void TreatSerialNumberResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(OnSerialNumberResult))
            {
                OnSerialNumberResult(result);
            }
        }

        protected void TreatCheckSimResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(OnCheckSimResult))
            {
                OnCheckSimResult(result);
            }
        }

        public virtual void SynchronousValidateSystem()
        {
            if (IsServiceReady)
            {
                try
                {
                    GetHWIDWS getHWIDWS = new GetHWIDWS(cerberus, errorresolver, Configuration);
                    WSResult resultHWid = getHWIDWS.SynchronousExecution();
                    TreatHWIdResult(resultHWid);


                    GetSerialNumberWS getSerialNumberWS = new GetSerialNumberWS(cerberus, errorresolver, Configuration);
                    WSResult resultSerialNumber = getSerialNumberWS.SynchronousExecution();
                    TreatSerialNumberResult(resultSerialNumber);

                    CheckSimWS checkSim = new CheckSimWS(cerberus, errorresolver, Configuration);
                    WSResult resultCheckSim = checkSim.SynchronousExecution();
                    TreatCheckSimResult(resultCheckSim);

                        
                    
                    string IPwithUnderscore = IP.Replace('.','_');
                        ContextService.SetVariableValue<string>("Simulator_HWID",HWID);
                        ContextService.SetVariableValue<string>("Simulator_Serial_Number", CheckSimSerialNumber);
                        ContextService.SetVariableValue<string>("Simulator_IP", IPwithUnderscore);

                        SimulatorInfo currentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
                        currentSimulatorInfo.HWID = HWID;
                        currentSimulatorInfo.SerialNumber = CheckSimSerialNumber;
                        currentSimulatorInfo.IP = IPwithUnderscore;
                        ContextService.CurrentSimulatorInfo = currentSimulatorInfo;
                }
                catch (System.Exception e)
                {

                    logger.LogError(logTag, e.ToString());
                    errorHandler.RaiseError((int)ErrorDomain.SERVICE, (int)ErrorCode.SERVICE_EXECUTION_FAILED, e.Message);
                }
            }
        }

        public virtual void AsynchronousValidateSystem()
        {
            if (IsServiceReady)
            {
                GetHWIDWS getHWIDWS = new GetHWIDWS(cerberus, errorresolver, Configuration);
                getHWIDWS.AsynchronousExecution(TreatHWIdResult);

                GetSerialNumberWS getSerialNumberWS = new GetSerialNumberWS(cerberus, errorresolver, Configuration);
                getSerialNumberWS.AsynchronousExecution(TreatSerialNumberResult);

                CheckSimWS checkSim = new CheckSimWS(cerberus, errorresolver, Configuration);
                checkSim.AsynchronousExecution(TreatCheckSimResult);
            }
        }
        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            if (IsServiceReady && ObjectUtil.IsNotNull(cerberus))
            {
                return cerberus.GetAuthenticationType();
            }
            else
            {
                string message = "SimFleetService: GetAuthenticationType failed. Service is not initialized";
                logger.LogError(logTag, message);
                errorHandler.RaiseError((int)ErrorDomain.SERVICE, (int)ErrorCode.SERVICE_CALL_FAILED, message);
                return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
            }
        }

        #endregion
    }
}
