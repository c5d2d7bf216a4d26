/*
 * HUD message payloads carrying text, an icon name, an atlas name and a hideAt time.
 * BasicMessageData's constructors fill these left to right, leaving strings they don't receive
 * null and hideAt 0. The Indication, Controls and Infraction subclasses add no data and only
 * forward to those constructors, so they differ from the base by type alone. InterludeMessageData
 * implements IHUDMessage separately rather than inheriting, and its only constructor sets just the
 * message.
 */
namespace TellaDor.HUD
{
    public class InterludeMessageData : IHUDMessage
    {
        public string message { get; set; }

        public string atlas { get; set; }

        public string icon { get; set; }
        public float hideAt { get; set; }
        /// <summary>
        /// Icon and atlas stay null and hideAt stays 0 unless set through the properties
        /// afterwards.
        /// </summary>
        public InterludeMessageData(string message)
        {
            this.message = message;
        }
    }

    public class BasicMessageData : IHUDMessage
    {
        public string message { get; set;}

        public string icon { get; set; }

        public string atlas { get; set; }

        public float hideAt { get; set; }

        /// <summary>
        /// Leaves every member at its default so it can be filled with an object initializer.
        /// </summary>
        public BasicMessageData()
        { }

        public BasicMessageData(string message)
        {
            this.message = message;
        }

        public BasicMessageData(string message, string icon)
        {
            this.message = message;
            this.icon = icon;
        }

        public BasicMessageData(string message, string icon, string atlas)
        {
            this.message = message;
            this.icon = icon;
            this.atlas = atlas;
        }

        public BasicMessageData(string message, string icon, string atlas, float hideAt)
        {
            this.message = message;
            this.icon = icon;
            this.atlas = atlas;
            this.hideAt = hideAt;
        }
    }

    public class IndicationMessageData : BasicMessageData
    {
        /// <summary>
        /// No message-only constructor exists here, unlike InfractionMessageData, so a message
        /// alone needs the parameterless form plus a property assignment.
        /// </summary>
        public IndicationMessageData() : base()
        { }

        public IndicationMessageData(string message, string icon) : base(message, icon)
        { }

        public IndicationMessageData(string message, string icon, string atlas) : base(message, icon, atlas)
        { }

        public IndicationMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt)
        { }
    }

    public class ControlsMessageData : BasicMessageData
    {
        /// <summary>
        /// Same constructor set as IndicationMessageData, all forwarding unchanged to
        /// BasicMessageData.
        /// </summary>
        public ControlsMessageData() : base()
        { }

        public ControlsMessageData(string message, string icon) : base(message, icon)
        { }

        public ControlsMessageData(string message, string icon, string atlas) : base(message, icon, atlas)
        { }

        public ControlsMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt)
        { }
    }

    public class InfractionMessageData : BasicMessageData
    {
        public InfractionMessageData() : base()
        { }

        public InfractionMessageData(string message) : base(message)
        { }

        public InfractionMessageData(string message, string icon) : base(message, icon)
        { }

        public InfractionMessageData(string message, string icon, string atlas) : base(message, icon, atlas)
        { }

        public InfractionMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt)
        { }
    }
}
