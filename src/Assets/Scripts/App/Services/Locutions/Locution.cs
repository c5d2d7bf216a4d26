using System;
using System.Xml.Serialization;

namespace TellaDor.Services.Locutions
{
    /// <summary>
    /// Locution.
    /// </summary>
    [Serializable]
    public class Locution
    {
        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        /// <value>The alias.</value>
        [XmlAttribute("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [XmlAttribute("text")]
        public string Text { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Locution"/> class.
        /// </summary>
        /// <param name="alias">Alias.</param>
        /// <param name="text">Text.</param>
        public Locution(string alias, string text)
        {
            Alias = alias;
            Text = text;
        }
    }
}
