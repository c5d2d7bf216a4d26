namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Wraps the playing id returned by PostEvent; StopEvent passes it back to stop that one
    /// instance.
    /// </summary>
    public class PlayingAudioId
    {
        /// <summary>
        /// Identificador único de audio en reproducción
        /// </summary>
        public uint Id { get; }

        public PlayingAudioId(uint id)
        {
            this.Id = id;
        }
    }
}
