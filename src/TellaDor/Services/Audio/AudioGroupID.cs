namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Names a Wwise state, switch or aux bus either by numeric ids or by names; each constructor
    /// leaves the form it does not take as 0 or empty.
    /// </summary>
    public class AudioGroupID
    {
        /// <summary>
        /// Identificador único del estado wwise
        /// </summary>
        public uint Id { get; }
        /// <summary>
        /// Grupo al que pertenece el estado wwise
        /// </summary>
        public uint GroupId { get; }

        /// <summary>
        /// Nombre del estado wwise
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Nombre del estado wwise
        /// </summary>
        public string GroupName { get; }


        /// <summary>
        /// Casting a negative int to uint wraps around, so -1 becomes 4294967295.
        /// </summary>
        public AudioGroupID(int id, int stateGroup) : this((uint)id, (uint)stateGroup, string.Empty, string.Empty)
        {
        }

        public AudioGroupID(uint id, int stateGroup) : this(id, (uint)stateGroup, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// With this overload GroupName is empty, and SetState and SetSwitch pass that empty group
        /// name on.
        /// </summary>
        public AudioGroupID(string name) : this(0, 0, name, string.Empty)
        {
        }

        public AudioGroupID(string name, string group) : this(0, 0, name, group)
        {
        }

        public AudioGroupID(uint id, uint groupdId, string name, string groupName)
        {
            this.Id = id;
            this.GroupId = groupdId;
            this.Name = name;
            this.GroupName = groupName;
        }
    }
}
