namespace TellaDor.HUD
{
    /// <summary>
    /// Shareable defintion of an animation set in our library
    /// </summary>
    public class AnimDefinition : IAnimDefinition
    {
        /// <summary>
        /// Element container of the sprites
        /// </summary>
        protected string m_atlas;
        /// <summary>
        /// Pattern that follows the name of the sprites in the screen
        /// </summary>
        protected string m_spritePrefix;
        /// <summary>
        /// Min index to found the sprites
        /// </summary>
        protected int m_minValue;
        /// <summary>
        /// Max index to stop searching the sprites
        /// </summary>
        protected int m_maxValue;
        /// <summary>
        /// Play the animation on loop, or play it once
        /// </summary>
        protected ANIM_PLAYBACK_MODE m_playbackType;
        /// <summary>
        /// Seconds between frame
        /// </summary>
        protected float m_frameSeconds;

        /// <summary>
        /// Empty contructor
        /// </summary>
        public AnimDefinition()
        {

        }

        /// <summary>
        /// Constructor with the addtional parameters to save loading times
        /// </summary>
        /// <param name="atlas">Atlas or resource name that will contain the sprites</param>
        /// <param name="spritePrefix">Prefix found in the sprites to filter the required ones</param>
        /// <param name="minValue">Min index to found the sprites</param>
        /// <param name="maxValue">Max index to stop searching the sprites</param>
        /// <param name="playbackType">Play the animation on loop, or play it once</param>
        /// <param name="frameSeconds">Seconds between frame</param>
        public AnimDefinition(string atlas, string spritePrefix, int minValue, int maxValue, ANIM_PLAYBACK_MODE playbackType, float frameSeconds)
        {
            m_atlas = atlas;
            m_spritePrefix = spritePrefix;
            m_minValue = minValue;
            m_maxValue = maxValue;
            m_playbackType = playbackType;
            m_frameSeconds = frameSeconds;
        }

        /// <summary>
        /// Atlas or resource name that will contain the sprites
        /// </summary>
        public string atlas
        {
            get { return m_atlas; }
            set { m_atlas = value; }
        }

        /// <summary>
        /// Pattern that follows the name of the sprites in the screen
        /// </summary>
        public string spritePrefix
        {
            get { return m_spritePrefix; }
            set { m_spritePrefix = value; }
        }

       

        /// <summary>
        /// Min index to found the sprites
        /// </summary>
        public int minValue
        {
            get { return m_minValue; }
            set { m_minValue = value; }
        }


        /// <summary>
        /// Max index to stop searching the sprites
        /// </summary>
        public int maxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; }
        }


        /// <summary>
        /// Play the animation on loop, or play it once
        /// </summary>
        public ANIM_PLAYBACK_MODE playbackType
        {
            get { return m_playbackType; }
            set { m_playbackType = value; }
        }

        /// <summary>
        /// Seconds between frame
        /// </summary>
        public float frameSeconds
        {
            get { return m_frameSeconds; }
            set { m_frameSeconds = value; }
        }
    }
}
