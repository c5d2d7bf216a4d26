/*
 * Connects the simulator to a remote training server through the SMKsocratesCOMDLL SOAP component.
 * Each public operation (initial login, login, logout, exercise info, begin and end exercise)
 * builds a request from IContextService data, converts it to XML with XMLUtils and sends it,
 * naming a private handler as the completion callback. Each handler parses the XML reply, writes
 * values such as SessionID, ExerciseID, TMFilePath or ExerciseCalification back into the context,
 * wraps the outcome in an IInterOpResult and raises OnInteropResult through SendNotification. When
 * configuration disables web services, the same operations read canned replies from files under
 * the fakes path and report them before returning. Real requests are tracked by RegisterExecution,
 * and Tick, which Zenject calls every frame, reports a timeout error once the configured seconds
 * pass without a handler clearing isOperationInProgress; only one request is tracked at a time.
 */
using System;
using TellaDor.Exceptions;
using TellaDor.Event;
using TellaDor.Configuration;
using TellaDor.Log;
using TellaDor.Services.Interop;
using TellaDor.Services.Screens;
using TellaDor.Services.Statistics;
using UnityEngine;
using Zenject;
#pragma warning disable 0067

namespace TellaDor.Services
{
    /// <summary>
    /// Besides the interop API, it takes part in the global service lifecycle, and as an ITickable
    /// it lets Zenject run the timeout check in Tick every frame.
    /// </summary>
    public class LegacyProInteropService : IInteropService, IGlobalService, IService, IDisposable, ITickable
    {
        /// <summary>
        /// Returned by ServiceName and used as the tag on most log lines written here.
        /// </summary>
        private const string SERVICE_NAME = "TellaDor.Services.LegacyProInteropService";

        /// <summary>
        /// Static, so the logger is fetched from LogManager once, when the class is first used, and
        /// is shared by every instance.
        /// </summary>
        private static IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private readonly string logTag = typeof(LegacyProInteropService).ToString();

        // DEPENDENCY INJECTION PROPERTIES

        [Inject]
        private IConfiguration _configuration = null;

        /// <summary>
        /// Supplies the student, instructor and simulator data that fill each request, and receives
        /// the reply values that handlers store, such as SessionID, ExerciseID, TMFilePath and
        /// ExerciseCalification.
        /// </summary>
        [Inject]
        private IContextService _context = null;

        /// <summary>
        /// Maps an error group and code to the message text and the interrupt flag used for
        /// fake-mode failures and timeouts.
        /// </summary>
        [Inject]
        private ErrorResolver _errorResolver = null;

        // control variables to raise the timeout condition

        bool isOperationInProgress = false;

        /// <summary>
        /// Set by Tick when the deadline passes and reset only by the next RegisterExecution. The
        /// login, initial-login and logout handlers check it and drop a reply that arrives after
        /// the timeout was reported, so their listeners never get both a timeout and a late result.
        /// </summary>
        bool isOperationTimeout = false;

        /// <summary>
        /// Time.time when the last real request was sent, in seconds; Tick measures elapsed time
        /// from this value.
        /// </summary>
        float lastOperationTimeStamp = 0;

        /// <summary>
        /// Type of the request being tracked; its enum value becomes the error code of a timeout
        /// result.
        /// </summary>
        INTEROP_EXECUTION_TYPE lastOperationType;

        /// <summary>
        /// When true, every operation reads a canned XML reply from disk instead of calling the DLL
        /// and skips RegisterExecution, so Tick never times anything out.
        /// </summary>
        bool fakeExecution = false;

        // Timeout in seconds. Read from config in OnDependenciesResolved().
        float operationsTimeOut;

        /// <summary>
        /// Starts timeout tracking for one real request. It runs before sendSOAPMessage, so the
        /// handler's clearing of isOperationInProgress always comes after it. Resetting
        /// isOperationTimeout here means handlers accept replies again after an earlier timeout.
        /// </summary>
        void RegisterExecution(INTEROP_EXECUTION_TYPE type)
        {
            isOperationInProgress = true;
            isOperationTimeout = false;
            lastOperationTimeStamp = Time.time;
            lastOperationType = type;
        }
        #region IInteropService API

        /// <summary>
        /// Sol: Exercise Info Request. At the end, SocratesExerciseInfoResponse() will be called
        /// </summary>
        /// <see cref="SocratesExerciseInfoResponse(string)"/>
        public void ExerciseInfoRequest()
        {
            // ExerciseID has to be in the context already; BuildAndSentLoginInteropResult stores
            // it when the login reply carries a scheduled exercise.
            ExerciseInfoRequest request = new ExerciseInfoRequest
            {
                ExerciseID = _context.GetVariableValue<string>("ExerciseID")
            };

            string xml_req = XMLUtils.ConvertToString(request);

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);

                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                // The DLL passes the reply text to SocratesExerciseInfoResponse; the request XML
                // is logged after the send.
                soap.sendSOAPMessage(xml_req, SocratesExerciseInfoResponse);

                logger.Log(xml_req);
            }
            else
            {
                try
                {
                    // In fake mode a missing or malformed canned file is only logged, so no result
                    // is raised and listeners hear nothing about this call.
                    ExerciseInfoResponse response_message = XMLUtils.ParseMessageFromFile<ExerciseInfoResponse>(FileNamesPaths.GetFakesPath() + "/ExerciseInfoResponse.xml");
                     // The path is stored before the notification so that listeners reading the
                     // context see the new value.
                     _context.SetVariableValue<string>("TMFilePath", response_message.TMFilePath);
                    BuildAndSentExerciseInfoResult(response_message);
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Sol: Common piece of execution to build the result after getting a result from the proxy server
        /// </summary>
        /// <param name="responseMessage"></param>
        void BuildAndSentExerciseInfoResult(ExerciseInfoResponse responseMessage)
        {
            // ReturnCode is parsed into both the return code and ErrorCode, and ErrorGroup becomes
            // 31 for any nonzero code. For example, "7" gives ErrorCode 7 and group 31, while "0"
            // gives 0 and 0. A non-numeric code makes int.Parse throw out of this method.
            IInterOpResult result = new ExerciseInfoInteropResult(int.Parse(responseMessage.ReturnCode), responseMessage.ReturnMessage, false);
            result.ErrorCode = int.Parse(responseMessage.ReturnCode);
            result.ErrorGroup = result.ErrorCode != 0 ? 31 : 0;
            // The whole parsed reply travels as PayLoad, so listeners can read fields other than
            // the code and message.
            result.PayLoad = responseMessage;

            SendNotification(result);
        }
        /// <summary>
        /// Sol: The response of the Exercise Info Request.
        /// </summary>
        private void SocratesExerciseInfoResponse(string response)
        {
            logger.Log("DLL Exercise Info Response. Message -->  " + response);
            try
            {
                // Parsing, storing and building share one try block, so any failure, including
                // int.Parse on ReturnCode, becomes an error result instead of an exception thrown
                // out of the DLL callback.
                ExerciseInfoResponse responseMessage = XMLUtils.ParseMessage<ExerciseInfoResponse>(response);
                // Log to query TMFilePath debug
                
                logger.Log(responseMessage);
                // Si la ruta del TM es Empty, sera por que se ha actualizado la base de datos y no habra ningun TM asociado.
                
                _context.SetVariableValue<string>("TMFilePath", responseMessage.TMFilePath);
                BuildAndSentExerciseInfoResult(responseMessage);

            }
            catch (Exception ex)
            {
                // Failures map to group 31, with code 3 for InvalidOperationException and 0 for
                // anything else. The message carries the exception type and text, and the
                // interrupt flag is true.
                int group = 31;
                int code = 0;
                if (ex is System.InvalidOperationException)
                    code = 3;
                IInterOpResult result = new ExerciseInfoInteropResult(code
                , ex.GetType().ToString() + " " + ex.Message, true);
                result.ErrorCode = code;
                result.ErrorGroup = group;
                SendNotification(result);
            }

            // Cleared after either outcome so Tick stops timing the request. This handler does not
            // check isOperationTimeout, so a reply that arrives after a reported timeout still
            // reaches listeners.
            isOperationInProgress = false;
        }

        /// <summary>
        /// Sol: The start of the exercise.
        /// </summary>
        public void BeginExercise()
        {
            // Every field comes from the context, so CurrentStudent and CurrentInstructor must be
            // set before the call. The SessionID is sent as currently stored and is then replaced
            // by the one in the reply.
            SessionBeginRequestMessage request = new SessionBeginRequestMessage
            {
                SimulatorInfo = _context.CurrentSimulatorInfo,
                StudentID = _context.CurrentStudent.ID,
                InstructorID = _context.CurrentInstructor.ID,
                StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR,
                InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR,
                StudentCPF = _context.CurrentStudent.CPF,
                InstructorCPF = _context.CurrentInstructor.CPF,
                ExerciseID = _context.GetVariableValue<string>("ExerciseID"),
                SessionID = _context.GetVariableValue<string>("SessionID"),
                ExerciseConfig = new ExerciseConfig(_context.OriginalExerciseParameteres)
            };

            string xml_req = XMLUtils.ConvertToString(request);

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);

                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                // The reply is handled by SocratesBeginSessionResponse.
                soap.sendSOAPMessage(xml_req, SocratesBeginSessionResponse);

                logger.Log(xml_req);
            }
            else
            {
                try
                {
                    // Fake mode stores the canned SessionID and reports the canned code without
                    // setting ErrorCode or ErrorGroup. A read or parse failure is only logged, and
                    // no result is raised.
                    SessionBeginResponseMessage beginResponse = XMLUtils.ParseMessageFromFile<SessionBeginResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionBeginResponse.xml");
                    _context.SetVariableValue<string>("SessionID", beginResponse.SessionID);
                    SendNotification(new BeginExerciseInteropResult
                        (int.Parse(beginResponse.ReturnCode), beginResponse.ReturnMessage, false));
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Sols: the end of the exercise session. At return, the results will be send throght SocratesEndSessionResponse()
        /// </summary>
        /// <see cref="SocratesEndSessionResponse(string)"/>
        public void EndExercise(IExerciseResult exerciseResults)
        {
            // Status and BeginTime are read from the Session_Status and SessionBeginTime context
            // variables as stored. EndTime is the local clock formatted as yyyy-MM-dd HH:mm:ss.
            SessionEndRequestMessage request = new SessionEndRequestMessage
            {
                SimulatorInfo = _context.CurrentSimulatorInfo,
                StudentID = _context.CurrentStudent.ID,
                InstructorID = _context.CurrentInstructor.ID,
                StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR,
                InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR,
                StudentCPF = _context.CurrentStudent.CPF,
                InstructorCPF = _context.CurrentInstructor.CPF,
                SessionID = _context.GetVariableValue<string>("SessionID"),
                Status = _context.GetVariableValue<string>("Session_Status"),
                BeginTime = _context.GetVariableValue<string>("SessionBeginTime"),
                EndTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
            };


            // With null results, the request is sent without an ExerciseResults section.
            if (ObjectUtil.IsNotNull (exerciseResults))
            {
                // Each statistic is looked up by its StatisticId header and left null when the
                // dictionary lacks that header, so a partial set still converts. A statistic
                // stored under any header not listed here is not sent.
                request.ExerciseResults = new ExerciseResults
                {
                    DistanceTraveled = exerciseResults.Statistics.ContainsKey(StatisticId.DistanceTraveled.Header) ? exerciseResults.Statistics[StatisticId.DistanceTraveled.Header] : null,
                    DrivingTime = exerciseResults.Statistics.ContainsKey(StatisticId.DrivingTime.Header) ? exerciseResults.Statistics[StatisticId.DrivingTime.Header] : null,
                    Speed = exerciseResults.Statistics.ContainsKey(StatisticId.AverageSpeed.Header) ? exerciseResults.Statistics[StatisticId.AverageSpeed.Header] : null,
                    Emissions = exerciseResults.Statistics.ContainsKey(StatisticId.AccumulateEmissions.Header) ? exerciseResults.Statistics[StatisticId.AccumulateEmissions.Header] : null,
                    Fuel = exerciseResults.Statistics.ContainsKey(StatisticId.AverageFuelConsumption.Header) ? exerciseResults.Statistics[StatisticId.AverageFuelConsumption.Header] : null,
                    Range = exerciseResults.Statistics.ContainsKey(StatisticId.Range.Header) ? exerciseResults.Statistics[StatisticId.Range.Header] : null,
                    Gears = exerciseResults.Statistics.ContainsKey(StatisticId.GearNumberOfChanges.Header) ? exerciseResults.Statistics[StatisticId.GearNumberOfChanges.Header] : null,
                    Clutches = exerciseResults.Statistics.ContainsKey(StatisticId.Clutches.Header) ? exerciseResults.Statistics[StatisticId.Clutches.Header] : null,
                    GasTime = exerciseResults.Statistics.ContainsKey(StatisticId.GasTime.Header) ? exerciseResults.Statistics[StatisticId.GasTime.Header] : null,
                    ClutchTime = exerciseResults.Statistics.ContainsKey(StatisticId.ClutchTime.Header) ? exerciseResults.Statistics[StatisticId.ClutchTime.Header] : null,
                    BrakeTime = exerciseResults.Statistics.ContainsKey(StatisticId.BrakeTime.Header) ? exerciseResults.Statistics[StatisticId.BrakeTime.Header] : null,
                    WrongGearShifts = exerciseResults.Statistics.ContainsKey(StatisticId.WrongGearShifts.Header) ? exerciseResults.Statistics[StatisticId.WrongGearShifts.Header] : null,
                    GearTimeB2 = exerciseResults.Statistics.ContainsKey(StatisticId.GearBack2Time.Header) ? exerciseResults.Statistics[StatisticId.GearBack2Time.Header] : null,
                    GearTimeB1 = exerciseResults.Statistics.ContainsKey(StatisticId.GearBack1Time.Header) ? exerciseResults.Statistics[StatisticId.GearBack1Time.Header] : null,
                    GearTime0 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear0Time.Header) ? exerciseResults.Statistics[StatisticId.Gear0Time.Header] : null,
                    GearTime1 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear1Time.Header) ? exerciseResults.Statistics[StatisticId.Gear1Time.Header] : null,
                    GearTime2 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear2Time.Header) ? exerciseResults.Statistics[StatisticId.Gear2Time.Header] : null,
                    GearTime3 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear3Time.Header) ? exerciseResults.Statistics[StatisticId.Gear3Time.Header] : null,
                    GearTime4 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear4Time.Header) ? exerciseResults.Statistics[StatisticId.Gear4Time.Header] : null,
                    GearTime5 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear5Time.Header) ? exerciseResults.Statistics[StatisticId.Gear5Time.Header] : null,
                    GearTime6 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear6Time.Header) ? exerciseResults.Statistics[StatisticId.Gear6Time.Header] : null,
                    GearTime7 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear7Time.Header) ? exerciseResults.Statistics[StatisticId.Gear7Time.Header] : null,
                    GearTime8 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear8Time.Header) ? exerciseResults.Statistics[StatisticId.Gear8Time.Header] : null,
                    GearTime9 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear9Time.Header) ? exerciseResults.Statistics[StatisticId.Gear9Time.Header] : null,
                    GearTime10 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear10Time.Header) ? exerciseResults.Statistics[StatisticId.Gear10Time.Header] : null,
                    GearTime11 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear11Time.Header) ? exerciseResults.Statistics[StatisticId.Gear11Time.Header] : null,
                    GearTime12 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear12Time.Header) ? exerciseResults.Statistics[StatisticId.Gear12Time.Header] : null,
                    GearTime13 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear13Time.Header) ? exerciseResults.Statistics[StatisticId.Gear13Time.Header] : null,
                    GearTime14 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear14Time.Header) ? exerciseResults.Statistics[StatisticId.Gear14Time.Header] : null,
                    GearTime15 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear15Time.Header) ? exerciseResults.Statistics[StatisticId.Gear15Time.Header] : null,
                    GearTime16 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear16Time.Header) ? exerciseResults.Statistics[StatisticId.Gear16Time.Header] : null,
                    FuelRate = exerciseResults.Statistics.ContainsKey(StatisticId.FuelRate.Header) ? exerciseResults.Statistics[StatisticId.FuelRate.Header] : null,
                    AccumulatedConsumption = exerciseResults.Statistics.ContainsKey(StatisticId.AccumulatedConsumption.Header) ? exerciseResults.Statistics[StatisticId.AccumulatedConsumption.Header] : null,
                    SnowVol = exerciseResults.Statistics.ContainsKey(StatisticId.SnowVol.Header) ? exerciseResults.Statistics[StatisticId.SnowVol.Header] : null,
                    MaxPitching = exerciseResults.Statistics.ContainsKey(StatisticId.MaxPitching.Header) ? exerciseResults.Statistics[StatisticId.MaxPitching.Header] : null,
                    MaxRolling = exerciseResults.Statistics.ContainsKey(StatisticId.MaxRolling.Header) ? exerciseResults.Statistics[StatisticId.MaxRolling.Header] : null,
                    SandGro = exerciseResults.Statistics.ContainsKey(StatisticId.SandUnloadedInGround.Header) ? exerciseResults.Statistics[StatisticId.SandUnloadedInGround.Header] : null,
                    SandDum = exerciseResults.Statistics.ContainsKey(StatisticId.SandUnloadedInDumper.Header) ? exerciseResults.Statistics[StatisticId.SandUnloadedInDumper.Header] : null,
                    RockGro = exerciseResults.Statistics.ContainsKey(StatisticId.RockUnloadedInGround.Header) ? exerciseResults.Statistics[StatisticId.RockUnloadedInGround.Header] : null,
                    RockDum = exerciseResults.Statistics.ContainsKey(StatisticId.RockUnloadedInDumper.Header) ? exerciseResults.Statistics[StatisticId.RockUnloadedInDumper.Header] : null,
                    MatCru = exerciseResults.Statistics.ContainsKey(StatisticId.MaterialUnloadedInCrusher.Header) ? exerciseResults.Statistics[StatisticId.MaterialUnloadedInCrusher.Header] : null,
                };
                // Events, infractions and goals are attached as the same collection objects that
                // exerciseResults holds.
                request.ExerciseResults.events = exerciseResults.Events;
                request.ExerciseResults.infractions = exerciseResults.Infractions;
                request.ExerciseResults.goals = exerciseResults.Goals;
            }

            logger.Log(logTag, "InteropService End Exercise Request. Message --> " + request.ToString());

            Type[] genericTypes = {
				typeof (DrivingErrorHistoryLog),
				typeof (EventHistoryLog),
				typeof (BreakdownHistoryLog),
				typeof (EnvironmentHistoryLog)
			};

            string xml_req = XMLUtils.ConvertToString(request, genericTypes);

            if (!fakeExecution)
            {
                // Registered as SESSION_END, so a timeout for this request uses that type's code.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_END);
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();
                soap.sendSOAPMessage(xml_req, SocratesEndSessionResponse);
                logger.Log(xml_req);
            }
            else
            {
                try
                {
                    // Fake mode stores the canned ExerciseCalification before the result goes out;
                    // read or parse errors are only logged.
                    SessionEndResponseMessage endSessionResponse = XMLUtils.ParseMessageFromFile<SessionEndResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionEndResponse.xml");
                    _context.SetVariableValue<string>("ExerciseCalification", endSessionResponse.ExerciseCalification);
                    BuildAndSentEndSessionResponse(endSessionResponse);
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Sol: Response to the Exercise Request. Will parse the response from the server and build an Interop Result
        /// </summary>
        private void SocratesBeginSessionResponse(string response)
        {
            logger.Log("DLL Begin Exercise Response. Message -->  " + response);

            // There is no try block here. A parse failure or a non-numeric ReturnCode throws out
            // of this handler before the notification and before isOperationInProgress is cleared,
            // which leaves Tick to report a timeout later.
            SessionBeginResponseMessage responseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);
            logger.Log(responseMessage);
            _context.SetVariableValue<string>("SessionID", responseMessage.SessionID);
            IInterOpResult result = new BeginExerciseInteropResult(int.Parse(responseMessage.ReturnCode), responseMessage.ReturnMessage
                , false);
            // The check compares strings: "12" gives ErrorCode 12 and group 31, and "0" leaves
            // both fields unset. "00" counts as an error here, yet int.Parse turns it into
            // ErrorCode 0.
            if (responseMessage.ReturnCode != "0")
            {
                result.ErrorCode = int.Parse(responseMessage.ReturnCode);
                result.ErrorGroup = 31;
            }

            SendNotification(result);

            // Cleared after the notification. There is no timeout check, so a late reply is still
            // reported.
            isOperationInProgress = false;
        }

        /// <summary>
        /// Sol: Common piece of execution to build the result after getting a result from the proxy server
        /// </summary>
        /// <param name="sessionEndMessage"></param>
        void BuildAndSentEndSessionResponse(SessionEndResponseMessage sessionEndMessage)
        {
            // Uses the same code-to-group rule as the exercise-info builder. The parsed reply
            // becomes PayLoad so listeners can read its other fields.
            IInterOpResult result = new EndResult(int.Parse(sessionEndMessage.ReturnCode), sessionEndMessage.ReturnMessage, false);
            result.ErrorCode = int.Parse(sessionEndMessage.ReturnCode);
            result.ErrorGroup = result.ErrorCode != 0 ? 31 : 0;
            result.PayLoad = sessionEndMessage;
            SendNotification(result);
        }
        /// <summary>
        /// sol: Response to the End Exercise Request. The response will parse the message from the server and
        /// build an Interop result for the application logic
        /// </summary>
        /// <param name="response"></param>
        private void SocratesEndSessionResponse(string response)
        {
            logger.Log("DLL End Exercise Response. Message --> " + response);

            // There is no catch here either. A parse or int.Parse failure throws before the
            // notification and before the flag is cleared, so the request ends as a timeout
            // reported by Tick.
            SessionEndResponseMessage responseMessage = XMLUtils.ParseMessage<SessionEndResponseMessage>(response);
            logger.Log(responseMessage);
            // Stored before the result is raised so listeners can read it from the context.
            _context.SetVariableValue<string>("ExerciseCalification", responseMessage.ExerciseCalification);

            BuildAndSentEndSessionResponse(responseMessage);

            isOperationInProgress = false;
        }

        /// <summary>
        /// Will receive the result of the interop operation.
        /// </summary>
        public event InteropOperationResult OnInteropResult;
        /// <summary>
        /// Return the Connection Manager used to check the connection
        /// status with the WS server
        /// </summary>
        public IConnectionManager ConnectionManager
        {

            get
            {
                // Always null: callers get no connection manager from this service.
                return null;
            }

        }



#endregion // IInteropService

        #region IWSService API
        /// <summary>
        /// System checking is not supported by this service.
        /// </summary>
        public void CheckSystem()
        {
            // Throws on every call.
            throw new NotSupportedException();
        }



        /// <summary>
        /// Sols: the InitialLogin. At return, the results will be send throght HandleInitialLoginResponse()
        /// </summary>
        /// <see cref="HandleInitialLoginResponse(string)"/>
        public void InitialLogin()
        {
            LoginRequest request = new LoginRequest();

            // Comprobamos que los datos del simulador no esten vacios
            // y creamos los datos con valores por defector (actualmente para probar offline)
            if (sm == null)
            {
                // Built once and cached in sm. Later InitialLogin and Login calls reuse it, so
                // changes to the context's simulator info after the first login are not sent.
                sm = ScriptableObject.CreateInstance<SimulatorInfo>();

                string serialNumber = _context.CurrentSimulatorInfo.SerialNumber;
                // Null or empty values are replaced by fixed placeholder strings, so the request
                // always carries all three fields. Login fills sm without this substitution, so
                // whichever of the two runs first decides whether placeholders are used.
                sm.SerialNumber = string.IsNullOrEmpty(serialNumber) ? "XXXX" : serialNumber;

                string iSimId = _context.CurrentSimulatorInfo.HWID;
                sm.HWID = string.IsNullOrEmpty(iSimId) ? "YYYY" : iSimId;

                string iP = _context.CurrentSimulatorInfo.IP;
                sm.IP = string.IsNullOrEmpty(iP) ? "0.0.0.0" : iP;
            }


            request.simInfo = sm;

            string xml_req = XMLUtils.ConvertToString(request);
            logger.Log(ServiceName, string.Format("Initial Login Request [{0}]", xml_req));

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                // Realizamos la peticion al interop.
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();

                // The reply goes to HandleInitialLoginResponse. The request is registered as
                // LOGIN, the same type Login uses, so a timeout reports the same code for both.
                soap.sendSOAPMessage(xml_req, HandleInitialLoginResponse);
            }
            else
            {
                try
                {
                    // Case fake execute
                    // Faking a socrates response
                    LoginResponse response = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath()
                            + "/initialLoginResponse.xml");
                    // Fake mode builds and sends the result from the canned file before returning.
                    BuildAndSentInitialLoginInteropResult(response);

                }
                catch (Exception ex)
                {
                    // Fake failures use group 31 with code 3 for InvalidOperationException and 0
                    // otherwise. ErrorResolver supplies the displayed text and whether execution
                    // must be interrupted.
                    int group = 31;
                    int code = 0;
                    if (ex is System.InvalidOperationException)
                        code = 3;
                    ErrorDescriptor errDescriptor = _errorResolver.GetErrorDescriptor(group, code, ex.Message);
                    IInterOpResult result = new LoginInteropResult(code, string.Format("Error [{0}.{1}] \n {2}", group, code, errDescriptor.ErrorMessage)
                    , errDescriptor.MustInterrupExecution);
                    result.ErrorCode = code;
                    result.ErrorGroup = group;
                    SendNotification(result);
                }

            }

        }
        /// <summary>
        /// Sol: Respose to the initial login operation.
        /// </summary>
        private void HandleInitialLoginResponse(string response)
        {

            // A reply that arrives after Tick reported a timeout is dropped, but the in-progress
            // flag below is still cleared.
            if (!isOperationTimeout)
            {
                logger.Log(ServiceName, string.Format("Initial Login Response [{0}]", response));

                try
                {
                    // Parsing and building share one try block, so a malformed reply or
                    // non-numeric ReturnCode becomes an InitialLoginInteropResult error with the
                    // interrupt flag set.
                    LoginResponse lr = XMLUtils.ParseMessage<LoginResponse>(response);
                    logger.Log(lr);

                    BuildAndSentInitialLoginInteropResult(lr);
                }
                catch (Exception ex)
                {
                    int group = 31;
                    int code = 0;
                    if (ex is System.InvalidOperationException)
                        code = 3;
                    IInterOpResult outRes = new InitialLoginInteropResult(code
                    , ex.GetType().ToString() + " " + ex.Message, true);
                    outRes.ErrorCode = code;
                    outRes.ErrorGroup = group;
                    SendNotification(outRes);
                }
            }

            isOperationInProgress = false;
        }
        /// <summary>
        /// Sol: Common code to build and the result message after a interop operation
        /// </summary>
        /// <see cref="HandleInitialLoginResponse(string)"/>
        /// <see cref="BuildAndSentLoginInteropResult"/>
        /// <param name="lr"></param>
        void BuildAndSentInitialLoginInteropResult(LoginResponse lr)
        {
            // A nonzero code gives ErrorGroup 31 and a zero code gives 0; the parsed reply is
            // attached as PayLoad.
            IInterOpResult result = new InitialLoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
            result.ErrorCode = int.Parse(lr.ReturnCode);
            result.ErrorGroup = result.ErrorCode != 0 ? 31 : 0;
            result.PayLoad = lr;
            SendNotification(result);
        }

        /// <summary>
        /// Sol: Common code to build and the result message after a interop operation
        /// </summary>
        /// <see cref="HandleLogoutResponse(string)"/>
        /// <param name="lr"></param>
        void BuildAndSentLogoutInteropResult(LogoutResponse lr)
        {
            // Fed either the locally built reply from HandleLogoutResponse or the canned fake
            // file. A code of 0 gives ErrorGroup 0.
            IInterOpResult result = new LogoutInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
            result.ErrorCode = int.Parse(lr.ReturnCode);
            result.ErrorGroup = result.ErrorCode != 0 ? 31 : 0;
            result.PayLoad = lr;
            SendNotification(result);
        }

        /// <summary>
        /// Simulator identity sent with every login request. It stays null until the first
        /// InitialLogin or Login, and it is not rebuilt after that.
        /// </summary>
        SimulatorInfo sm;

        /// <summary>
        /// Send all login messages to socrates.
        /// Warning: socrates dll is not a singleton, so we cannot call this function until previous login has finished!
        /// </summary>
        public void Login()
        {
            LoginRequest request = new LoginRequest();

            // Copies the three identity fields as they are, empty values included.
            if (sm == null)
            {
                sm = ScriptableObject.CreateInstance<SimulatorInfo>();
                sm.SerialNumber = _context.CurrentSimulatorInfo.SerialNumber;
                sm.HWID = _context.CurrentSimulatorInfo.HWID;
                sm.IP = _context.CurrentSimulatorInfo.IP;
            }

            request.simInfo = sm;
            // Get the students and instructor info
            IStudent student = _context.CurrentStudent;
            // The student and instructor must already be set in the context; a null one makes the
            // field reads below throw before anything is sent.
            IInstructor instructor = _context.CurrentInstructor;

            // Comprobar en este momento si es necesario los datos FingerPrint/Fotos.
            request.StudentFingerprint = student.FingerprintTextFIR;
            request.StudentBIO = student.FingerprintBase64JPG;
            request.StudentWSQ = student.FingerprintBase64WSQ;
            request.StudentCPF = student.CPF;
            request.InstructorFingerprint = instructor.FingerprintTextFIR;
            request.InstructorBIO = instructor.FingerprintBase64JPG;
            request.InstructorWSQ = instructor.FingerprintBase64WSQ;
            request.InstructorCPF = instructor.CPF;

            string xml_req = XMLUtils.ConvertToString(request);
            logger.Log(ServiceName, string.Format("Login Request [{0}]", xml_req));

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                // Realizamos la peticion al interop.
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();

                // Overlapping calls share the single timeout record: a second request restarts the
                // timer, and whichever reply comes first clears isOperationInProgress for both.
                soap.sendSOAPMessage(xml_req, HandleLoginResponse);
            }
            else
            {
                try
                {
                    // Caso ejecucion fake
                    // Simulación de los datos recibidos por socrates
                    LoginResponse response = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath()
                            + "/loginResponse.xml");
                    // The canned reply goes through the same builder, so scheduled-exercise
                    // handling applies in fake mode too.
                    BuildAndSentLoginInteropResult(response);

                }
                catch (Exception ex)
                {
                    int group = 31;
                    int code = 0;
                    if (ex is System.InvalidOperationException)
                        code = 3;
                    ErrorDescriptor errDescriptor = _errorResolver.GetErrorDescriptor(group, code, ex.Message);
                    IInterOpResult result = new LoginInteropResult(code, string.Format("Error [{0}.{1}] \n {2}", group, code, errDescriptor.ErrorMessage)
                    , errDescriptor.MustInterrupExecution);
                    result.ErrorCode = code;
                    result.ErrorGroup = group;
                    SendNotification(result);
                }

            }

        }
        /// <summary>
        /// Response to the login operation.
        /// </summary>
        private void HandleLoginResponse(string response)
        {

            // Replies after a reported timeout are ignored, but the flag is still cleared.
            if (!isOperationTimeout)
            {
                logger.Log(ServiceName, string.Format("Login Response [{0}]", response));
                // There is no catch here. A parse exception leaves the callback before the flag is
                // cleared, so Tick reports a timeout for it; a null parse result is turned into
                // the -99 result by the builder.
                LoginResponse lr = XMLUtils.ParseMessage<LoginResponse>(response);
                logger.Log(lr);

                BuildAndSentLoginInteropResult(lr);
            }

            isOperationInProgress = false;
        }
        /// <summary>
        /// Common code to build and the result message after a interop operation
        /// </summary>
        /// <see cref="HandleLoginResponse(string)"/>
        /// <see cref="BuildAndSentInitialLoginInteropResult"/>
        /// <param name="lr"></param>
        void BuildAndSentLoginInteropResult(LoginResponse lr)
        {
            // Code added to avoid socrates return 0 by default when it fall. Return a -99 code when no response or socrate is not working.
            // Some applications may change this default return message. LoginResponse may be null if something goes wrong parsing our message
            // or null for some external reason. Checking for null in all post parsing operations.
            // In this case we are building the result empty, with ReturnCode so later all operations continues working with no problem

            LoginInteropResult result = null;

            if (lr == null)
            {
                // -99 marks an unparsable reply with the interrupt flag true. Because -99 is
                // nonzero, the block below reports it as LOGIN_ERROR with group 31, and the
                // scheduledExercise read on the null reply is never reached.
                result = new LoginInteropResult(-99, "Error parsing response", true);
            }
            else
            {
                // int.Parse throws on a non-numeric ReturnCode, and nothing in this method catches
                // it.
                result = new LoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage, false);
            }

            result.PayLoad = lr;

            logger.Log(ServiceName, "response.GetReturnCode() == " + (lr != null ? lr.ReturnCode : result.ReturnCode.ToString()));
            // For example, "0" with a scheduled exercise gives LOGIN_SCHEDULED and stores its
            // ExerciseID for ExerciseInfoRequest and BeginExercise. "0" without one gives
            // LOGIN_CONTINUE, and "4" gives LOGIN_ERROR with ErrorCode 4 and group 31.
            if (result.ReturnCode == 0)
            {
                logger.Log(ServiceName, "Login confirmed");
                if (ObjectUtil.IsNotNull(lr.scheduledExercise))
                {
                    result.loginCodes = LOGIN_CODES.LOGIN_SCHEDULED;
                    // Reads ExerciseConfig from the scheduled exercise, so a scheduled exercise
                    // without one throws here.
                    _context.SetVariableValue<string>("ExerciseID", lr.scheduledExercise.ExerciseConfig.ExerciseID);
                }
                else
                    result.loginCodes = LOGIN_CODES.LOGIN_CONTINUE;
            }
            else
            {
                logger.LogError(ServiceName, "Error " + result.ReturnCode + ": " + result.Message);
                result.ErrorCode = result.ReturnCode;
                result.ErrorGroup = 31;
                result.loginCodes = LOGIN_CODES.LOGIN_ERROR;
            }

            SendNotification(result);
        }

        /// <summary>
        /// Send all logout messages to socrates. At return, the results will be send throght HandleLogoutResponse()
        /// </summary>
        /// <see cref="HandleLogoutResponse(string)"/>
        public void Logout()
        {
            // The request is a default LogoutRequest and carries no user or simulator data.
            LogoutRequest request = new LogoutRequest();

            string xml_req = XMLUtils.ConvertToString(request);
            logger.Log(ServiceName, string.Format("Logout Request [{0}]", xml_req));

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGOUT);
                // Realizamos la peticion al interop.
                SMKsocratesCOMDLL.socratesSOAP soap = new SMKsocratesCOMDLL.socratesSOAP();

                soap.sendSOAPMessage(xml_req, HandleLogoutResponse);
            }
            else
            {
                try
                {
                    // Caso ejecucion fake
                    // Simulación de los datos recibidos por socrates
                    LogoutResponse response = XMLUtils.ParseMessageFromFile<LogoutResponse>(FileNamesPaths.GetFakesPath()
                            + "/logoutResponse.xml");
                    BuildAndSentLogoutInteropResult(response);

                }
                catch (Exception ex)
                {
                    int group = 31;
                    int code = 0;
                    if (ex is System.InvalidOperationException)
                        code = 3;
                    ErrorDescriptor errDescriptor = _errorResolver.GetErrorDescriptor(group, code, ex.Message);
                    IInterOpResult result = new LoginInteropResult(code, string.Format("Error [{0}.{1}] \n {2}", group, code, errDescriptor.ErrorMessage)
                    , errDescriptor.MustInterrupExecution);
                    result.ErrorCode = code;
                    result.ErrorGroup = group;
                    SendNotification(result);
                }

            }

        }
        /// <summary>
        /// Sols: respuesta de la operacion logout.
        /// </summary>
        private void HandleLogoutResponse(string response)
        {

            // Ignored after a timeout, like the login replies.
            if (!isOperationTimeout)
            {
                logger.Log(ServiceName, string.Format("Logout Response [{0}]", response));
                // The reply text is only logged. The result always reports ReturnCode 0 with an
                // empty message, built from this local object rather than parsed XML.
                LogoutResponse lr = new LogoutResponse();
                lr.ReturnCode = "0";
                lr.ReturnMessage = string.Empty;
                // Logout confirmado.
                logger.Log(ServiceName, lr);

                BuildAndSentLogoutInteropResult(lr);
            }

            isOperationInProgress = false;
        }

        public void SendUserPhoto(TellaDor.IStudent student)
        {
            // Throws on every call.
            throw new NotSupportedException();
        }

        #endregion // IWSService

        #region IDataService

        public void GlobalInitialization()
        {
            // The guard means readiness is set and OnServiceReady is raised at most once, however
            // many times this is called.
            if (!IsServiceReady)
            {
                IsServiceReady = true;

                // Listeners that subscribe after the first call miss the event and have to read
                // IsServiceReady instead.
                if (OnServiceReady != null) OnServiceReady(this);
            }
        }

        /// <summary>
        /// Accepts the argument and does nothing with it.
        /// </summary>
        public void Register(WS ws)
        {
        }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        #endregion // IDataService

        #region IGlobalService API

        public string ServiceName
        {
            get
            {
                return SERVICE_NAME;
            }
        }

        private bool _IsServiceReady = false;
        public bool IsServiceReady
        {
            get
            {
                return _IsServiceReady;
            }

            // Set only by GlobalInitialization, and only from false to true.
            private set
            {
                _IsServiceReady = value;
            }
        }

        #endregion // IGlobalService

        /// <summary>
        /// This method sends the notification to all listener objects
        /// </summary>
        private void SendNotification(IInterOpResult result)
        {
            // With no subscribers the result is discarded. Subscribers run inside this call, so
            // they run within the DLL callback for real requests and within the public method in
            // fake mode.
            if (OnInteropResult != null)
            {
                OnInteropResult(result);
            }
        }

        /// <summary>
        /// Dependencies injections resolved. Reads the webservice settings from the configuration.
        /// </summary>
        [Inject]
        void OnDependenciesResolved()
        {
            // Runs after Zenject fills the injected fields, which this method needs for
            // _configuration. Only the exact string "0" turns on fake mode; any other value means
            // real DLL calls.
            fakeExecution = _configuration.GetStrValue("Configuration_EnableWebservices") == "0";

            // Value in seconds, compared in Tick against differences of Time.time.
            operationsTimeOut = _configuration.GetFloatValue("Configuration_WebserviceTimeOut");
        }

        public void Tick()
        {
            // Only real requests set this flag, so fake mode never times out.
            if (isOperationInProgress)
            {
                // For example, with a timeout of 10 and a request registered at Time.time 3.5, a
                // Tick at 13.6 sees 10.1 elapsed and fires. A Tick at exactly 13.5 does not fire,
                // because the comparison is strict.
                if (Time.time - lastOperationTimeStamp > operationsTimeOut)
                {
                    // Both flags change together, so the timeout fires once, and a later login or
                    // logout reply is dropped when it arrives.
                    isOperationTimeout = true;
                    isOperationInProgress = false;

                    // set the corret code for the timeout case now only login operations are in use
                    int errorCode = (int)lastOperationType;

                    // Group 31 with the operation type as the code gives the resolver what it
                    // needs for the message and the interrupt flag.
                    ErrorDescriptor errDescriptor = _errorResolver.GetErrorDescriptor(31, errorCode, "Timeout");

                    // The timeout is reported as a LoginInteropResult with LOGIN_ERROR, whatever
                    // the tracked operation type was.
                    LoginInteropResult result = new LoginInteropResult(errorCode, string.Format("Error [{0}.{1}] \n {2}", 31, errorCode, errDescriptor.ErrorMessage)
                                                                        , errDescriptor.MustInterrupExecution);
                    result.ErrorCode = errorCode;
                    result.ErrorGroup = 31;
                    result.loginCodes = LOGIN_CODES.LOGIN_ERROR;

                    SendNotification(result);
                }


            }


        }

        /// <summary>
        /// Nothing to release: each SOAP object is a local variable created per call.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
