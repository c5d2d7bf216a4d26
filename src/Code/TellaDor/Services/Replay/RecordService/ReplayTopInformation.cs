// The project's head of a replay file as ReplayFileManager.ReadTopFileInformationAndClose reads it: the file
// version, the session header and the exercise.
namespace TellaDor.Services.Replay
{
    public struct ReplayTopInformation
    {
        public ReplayVersion version;
        public SessionInfo header;
        public ReplayExercise exercise;
    }
}
