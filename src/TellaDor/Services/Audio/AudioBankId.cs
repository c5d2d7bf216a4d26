namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Holds an audio bank name exactly as given; the constructor does no checking.
    /// </summary>
    public class AudioBankId
    {
        /// <summary>
        /// Nombre del banco de audio
        /// </summary>
        public string Name { get; }

        public AudioBankId(string name)
        {
            this.Name = name;
        }
    }
}
