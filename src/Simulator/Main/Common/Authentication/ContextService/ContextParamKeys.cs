/*
 * Names the string keys for context parameters about authentication, the simulator, sessions,
 * exercises, recorded files and the remote station. Callers should use the constants, because some
 * stored strings differ from the constant names, for example PARAM_REPLAY_FILE is
 * "ReplayFilePath".
 */
using UnityEngine;

public class ContextParamKeys
{
    /// <summary>
    /// The values combine like bits: BIOMETRY 1 plus ID 2 gives BIOMETRY_AND_ID 3, and adding
    /// NO_AUTH_INS 4 to 1, 2 and 3 gives 5, 6 and 7.
    /// </summary>
    public enum AuthenticationType { BIOMETRY = 1, ID = 2, BIOMETRY_AND_ID = 3, NO_AUTH_INS = 4, BIOMETRY_NO_AUTH_INS = 5, ID_NO_AUTH_INS = 6, BIOMETRY_AND_ID_NO_AUTH_INS = 7 }

    public const string PARAM_AUTHENTICATION_TYPE = "Authentication_Type";
    public const string PARAM_EXERCISE_CONFIGURATION = "Exercise_Configuration";
    public const string PARAM_SIM_HWID = "Simulator_HWID";
    public const string PARAM_SIM_SERIAL_NUMBER = "Simulator_Serial_Number";
    public const string PARAM_SIM_IP = "Simulator_IP";

     public const string PARAM_SOCRATES_SESSIONID = "SessionID";
    public const string PARAM_SOCRATES_EXERCISEID = "ExerciseID";
    public const string PARAM_SOCRATES_EXERCISE_CALIFICATION = "ExerciseCalification";
    public const string PARAM_SESSION_STATUS = "Session_Status";
    public const string PARAM_EXERCISE_RESULTS = "ExerciseResults";
    public const string PARAM_SOCRATES_TMEXERCISE = "ExerciseType";

    public const string PARAM_BEGIN_SESSION_TIME = "SessionBeginTime";
    public const string PARAM_END_SESSION_TIME = "SessionEndTime";
    public const string PARAM_REPLAY_FILE = "ReplayFilePath";
    public const string PARAM_TELEMETRY_FILE = "TelemetryFilePath";
    public const string PARAM_TM_FILE = "TMFilePath";

    public const string PARAM_REMOTE_SERIAL_NUMBER = "Remote_Serial_Number";
    public const string PARAM_REMOTE_IP = "Remote_IP";
}
