/*
 * Collects the message-capable components under this screen each time it is shown, then sends
 * every ShowMessage overload and HideMessage to all of them in list order. Only ShowScreen fills
 * the list, so message calls made before the first show reach no component.
 */
using System.Collections.Generic;

namespace TellaDor.HUD
{
    public abstract class AbstractHScreenWithMessagingSupport : AbstractHScreen, ICanShowMessages
    {
        /// <summary>
        /// ShowScreen adds entries and nothing here removes them. After two shows, each component
        /// is in the list twice and receives each message twice.
        /// </summary>
        protected List<AbstractHComponentWithMessagingSupport> componentsThatCanShowMessages = new List<AbstractHComponentWithMessagingSupport>();

        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        public override string GetMaterialBackgroundName()
        {
            return string.Empty;
        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

            // Unity's GetComponentsInChildren includes this GameObject itself. Without its
            // includeInactive argument, it skips inactive children.
            var messageComponents = transform.GetComponentsInChildren<AbstractHComponentWithMessagingSupport>();

            for (var i = 0; i < messageComponents.Length; i++)
            {
                if (messageComponents[i] != null)
                {
                    componentsThatCanShowMessages.Add(messageComponents[i]);
                }
            }
        }

        public void ShowMessage()
        {
            for (var i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage();
            }
        }

        public void ShowMessage(string message)
        {
            for (var i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage(message);
            }
        }

        public void ShowMessage(IHUDMessage message)
        {
            for (var i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage(message);
            }
        }

        public void HideMessage()
        {
            for (var i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].HideMessage();
            }
        }
    }
}
