using TellaDor.Log;
using Zenject;

// The project's error sink: logs each raised error and, when the GUI error signal is bound, fires it with the text.
namespace TellaDor.Exceptions
{
    public interface IErrorHandler
    {
        void RaiseError(int errorGroup, int errorCode, string reason);
    }

    public class ErrorHandler : IErrorHandler
    {
        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

        [InjectOptional]
        private ErrorGUIControlSignal errorSignal = null;

        public void RaiseError(int errorGroup, int errorCode, string reason)
        {
            string text = string.Format("Error [{0}.{1}] {2}", errorGroup, errorCode, reason);
            logger.LogError("ErrorHandler", text);
            if (errorSignal != null)
                errorSignal.Fire(text);
        }
    }
}
