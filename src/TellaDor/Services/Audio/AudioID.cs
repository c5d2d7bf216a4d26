using UnityEngine;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// GlobalAudioService posts events and sets values by Name only, so an instance built from an
    /// id alone sends an empty name there.
    /// </summary>
    public class AudioID
    {
        /// <summary>
        /// Identificador único del evento wwise
        /// </summary>
        public uint Id { get; }

        /// <summary>
        /// Nombre del evento wwise
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// A negative id wraps around when cast to uint.
        /// </summary>
        public AudioID(int id) : this((uint)id, string.Empty)
        {
        }

        public AudioID(uint id) : this(id, string.Empty)
        {
        }

        public AudioID(string name) : this(0, name)
        {
        }

        public AudioID(uint id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
    }
}
