using TellaDor.Log;
using TellaDor.SimulatorModes;
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// Same as AbstractHComponent, but allows to show messages.
    /// </summary>
    public abstract class AbstractHComponentWithMessagingSupport : AbstractHComponent, ICanShowMessages
    {
        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="message">The message.</param>
        public abstract void ShowMessage(IHUDMessage message);

        /// <summary>
        /// Shows the message that is already defined.
        /// </summary>
        public virtual void ShowMessage()
        { 

        }

        /// <summary>
        /// Shows the message on parameter.
        /// </summary>
        /// <param name="message">The override message.</param>
        public virtual void ShowMessage(string message)
        {

        }


        /// <summary>
        /// Hides the message that is being shown
        /// </summary>
        public virtual void HideMessage()
        {

        }
    }
}
