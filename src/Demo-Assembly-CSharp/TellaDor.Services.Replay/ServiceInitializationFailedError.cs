// The error groups the ReplaySceneService raises through OnServiceFailed: instanced twice (services group),
// replay file not open (replay group, with CODE_REPLAY_READER_NULL) and an object of the file not in the registry
// (replay group, with CODE_REPLAY_ERR_GETTING_REGPREFAB).
namespace TellaDor.Services.Replay
{
    public static class ServiceInitializationFailedError
    {
        public const int ServiceAlreadyInitialized = ErrorCodes.GROUP_SERVICES;
        public const int FilesRequiredForServiceNotFound = ErrorCodes.GROUP_REPLAY;
    }

    // Raised with the replay's current index as it plays (HCOM_Replay moves its slider with it).
    public delegate void ReplayProgress(float replayIndex);
}
