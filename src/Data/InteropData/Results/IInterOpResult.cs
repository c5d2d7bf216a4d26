// The project's interop results: what the school-server interop service (IInteropService) answers to each operation.
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Interop
{
    /// <summary>Raised by IInteropService.OnInteropResult when an operation (login, exercise begin/end...) answers.</summary>
    public delegate void InteropOperationResult(IInterOpResult result);

    public interface IInterOpResult
    {
        int ReturnCode { get; }
        string Message { get; }
        bool Success { get; }
        bool HasToInterrupt { get; }
        int ErrorGroup { get; set; }
        int ErrorCode { get; set; }
        object PayLoad { get; set; }

        PopUpData ToPopupData();
    }

    public class InterOpResult : IInterOpResult
    {
        public int ReturnCode { get; private set; }
        public string Message { get; private set; }
        public bool HasToInterrupt { get; private set; }
        public int ErrorGroup { get; set; }
        public int ErrorCode { get; set; }
        public object PayLoad { get; set; }

        /// <summary>The server answered with return code 0.</summary>
        public bool Success => ReturnCode == 0;

        public InterOpResult(int returnCode, string message, bool hasToInterrupt)
        {
            ReturnCode = returnCode;
            Message = message;
            HasToInterrupt = hasToInterrupt;
        }

        /// <summary>An error popup with the result's message; an interrupting error offers no button.</summary>
        public PopUpData ToPopupData()
        {
            var popup = ScriptableObject.CreateInstance<PopUpData>();
            popup.title = "Error";
            popup.message = Message;
            popup.buttons = HasToInterrupt ? 0 : 1;
            return popup;
        }

        public override string ToString()
        {
            return $"{GetType().Name} [{ReturnCode}] {Message} (error {ErrorGroup}.{ErrorCode})";
        }
    }
}
