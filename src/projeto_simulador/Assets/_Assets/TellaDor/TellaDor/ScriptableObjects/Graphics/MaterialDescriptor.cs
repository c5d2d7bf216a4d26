/*
 * A Unity component that describes how a renderer's material is color-masked. Each of four
 * channels (R, G, B, A) has an enable flag and a list of mask colors. Shared settings cover random
 * coloring, a block element, and tiling and offset. Data saved in an older flat layout is moved
 * into the channel objects. UpdateObsoleteVariables does this from the legacy fields on this
 * component, and ChangeDescriptor does it from a separate MaterialDescriptorObsolete component.
 * The serialized _obsolete and _revertRandom flags ensure each of these moves runs only once.
 */
using UnityEngine;

namespace TellaDor.Graphics
{
    public class MaterialDescriptor : BaseDescriptor
    {
        [HideInInspector] [SerializeField] private bool _randomColor;

        [SerializeField] [HideInInspector] private int _blockColorElement;

        /// <summary>
        /// Cached renderer, filled lazily by GetRenderer from this GameObject or its children.
        /// </summary>
        [SerializeField] [HideInInspector] private Renderer _renderer = null;

        /// <summary>
        /// These return the serialized channel objects themselves, so setting ColorMask or
        /// ChannelEnabled on them edits this descriptor's data directly.
        /// </summary>
        public MaterialDescriptorChannel RChannel => _rChannel;
        public MaterialDescriptorChannel GChannel => _gChannel;
        public MaterialDescriptorChannel BChannel => _bChannel;
        public MaterialDescriptorChannel AChannel => _aChannel;

        #region Properties

        public bool RandomColor { get => _randomColor; set => _randomColor = value; }

        public int BlockColorElement { get => _blockColorElement; set => _blockColorElement = value; }

        public Vector2 TilingColorMask { get => _tilingColorMask; set => _tilingColorMask = value; }

        public Vector2 OffsetColorMask { get => _offsetColorMask; set => _offsetColorMask = value; }

        public Renderer Renderer { get => _renderer; set => _renderer = value; }

        #endregion Properties

        #region Unity Methods

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so a renderer is
        /// found without assigning it by hand.
        /// </summary>
        private void Reset()
        {
            GetRenderer();
        }

        #endregion Unity Methods

        #region Custom Methods

        /// <summary>
        /// Searches only when nothing is cached. GetComponentInChildren checks this GameObject
        /// first and skips inactive children. If it finds no renderer it returns null, and the next
        /// call searches again.
        /// </summary>
        public Renderer GetRenderer()
        {
            if (Renderer == null)
                _renderer = GetComponentInChildren<Renderer>();

            return Renderer;
        }

        public override bool ValidateDescriptor()
        {
            // A missing renderer fails validation and sets ValidateMsg; otherwise the base class
            // decides.
            if(_renderer.IsNull())
            {
                ValidateMsg = "There is no renderer attached to ColorMaskDescriptor. Please fill";
                return false;
            }
            else return base.ValidateDescriptor();
        }

        /// <summary>
        /// Empties and drops the legacy mask lists. UpdateChannels assigns these same List objects
        /// to the channels. If it ran in this session, this Clear also empties the matching
        /// channel's ColorMask.
        /// </summary>
        private void OnDestroy()
        {
            _colorMaskR.Clear();
            _colorMaskR = null;
            _colorMaskG.Clear();
            _colorMaskG = null;
            _colorMaskB.Clear();
            _colorMaskB = null;
            _colorMaskA.Clear();
            _colorMaskA = null;
        }
        /// <summary>
        /// The || short-circuits. When UpdateChannels returns true, RevertRandom is skipped in that
        /// call and keeps its flag. Trace for a fresh object with both flags true: the first call
        /// migrates the channels and returns true. The second call restores the random settings and
        /// returns true. The third call returns false.
        /// </summary>
        public bool UpdateObsoleteVariables()
        {
            return UpdateChannels() || RevertRandom();
        }

        /// <summary>
        /// Imports from an old-layout component only when its _update flag is set; otherwise
        /// nothing changes and false is returned.
        /// </summary>
        public bool ChangeDescriptor(MaterialDescriptorObsolete materialDescriptorObsolete)
        {
            if (!materialDescriptorObsolete._update)
                return false;

            // The lists are assigned by reference, so both components share the same List objects
            // afterwards, and clearing either side empties both.
            RChannel.ColorMask = materialDescriptorObsolete.ColorMaskR;
            GChannel.ColorMask = materialDescriptorObsolete.ColorMaskG;
            BChannel.ColorMask = materialDescriptorObsolete.ColorMaskB;
            AChannel.ColorMask = materialDescriptorObsolete.ColorMaskA;

            RChannel.ChannelEnabled = materialDescriptorObsolete.ChannelREnabled;
            GChannel.ChannelEnabled = materialDescriptorObsolete.ChannelGEnabled;
            BChannel.ChannelEnabled = materialDescriptorObsolete.ChannelBEnabled;
            AChannel.ChannelEnabled = materialDescriptorObsolete.ChannelAEnabled;

            RandomColor = materialDescriptorObsolete.RandomColor;
            BlockColorElement = materialDescriptorObsolete.BlockColorElement;
            // Tiling is not copied, so TilingColorMask keeps its current value, (1,1) by default.
            OffsetColorMask = materialDescriptorObsolete.OffsetColorMask;
            Renderer = materialDescriptorObsolete.Renderer;

            // Clearing both flags stops a later UpdateObsoleteVariables from overwriting the
            // imported values with this component's own legacy fields.
            _revertRandom = false;
            _obsolete = false;

            return true;
        }

        /// <summary>
        /// Moves the flat legacy per-channel fields into the four channel objects. _obsolete is
        /// cleared before the copy so it never repeats, and the lists are shared by reference, not
        /// copied.
        /// </summary>
        private bool UpdateChannels()
        {
            if (!_obsolete)
                return false;
            _obsolete = false;
            RChannel.ColorMask = _colorMaskR;
            GChannel.ColorMask = _colorMaskG;
            BChannel.ColorMask = _colorMaskB;
            AChannel.ColorMask = _colorMaskA;

            RChannel.ChannelEnabled = _channelREnabled;
            GChannel.ChannelEnabled = _channelGEnabled;
            BChannel.ChannelEnabled = _channelBEnabled;
            AChannel.ChannelEnabled = _channelAEnabled;

            return true;
        }
        /// <summary>
        /// Takes RandomColor and BlockColorElement from the first enabled channel in R, G, B, A
        /// order. For example, with R disabled and G enabled, G's legacy values are used. If no
        /// channel is enabled, the flag is still cleared and true is returned without changing
        /// either value.
        /// </summary>
        private bool RevertRandom()
        {
            if (!_revertRandom)
                return false;
            _revertRandom = false;
            if (RChannel.ChannelEnabled)
            {
                _randomColor = RChannel._randomColorObsolete;
                _blockColorElement = RChannel._blockColorElementObsolete;
                return true;
            }
            else if (GChannel.ChannelEnabled)
            {
                _randomColor = GChannel._randomColorObsolete;
                _blockColorElement = GChannel._blockColorElementObsolete;
                return true;
            }
            else if (BChannel.ChannelEnabled)
            {
                _randomColor = BChannel._randomColorObsolete;
                _blockColorElement = BChannel._blockColorElementObsolete;
                return true;
            }
            else if (AChannel.ChannelEnabled)
            {
                _randomColor = AChannel._randomColorObsolete;
                _blockColorElement = AChannel._blockColorElementObsolete;
                return true;
            }
            return true;
        }
        #endregion Custom Methods

        /// <summary>
        /// Migration flags, serialized so that their cleared state persists. Asset data with no
        /// stored entry for them loads with the initializer value true, which marks it as needing
        /// migration.
        /// </summary>
        [SerializeField] public bool _revertRandom = true;
        [SerializeField] public bool _obsolete = true;


        /// <summary>
        /// Legacy flat layout, kept serialized and hidden so UpdateChannels can read existing data.
        /// Only UpdateChannels and OnDestroy use these fields.
        /// </summary>
        [SerializeField]
        [System.Obsolete]
        [HideInInspector]
        private bool _channelREnabled = true;

        [System.Obsolete]
        [SerializeField]
        [HideInInspector]
        private System.Collections.Generic.List<Color> _colorMaskR = new System.Collections.Generic.List<Color>();

        [SerializeField]
        [System.Obsolete]
        [HideInInspector]
        private bool _channelGEnabled = true;

        [SerializeField]
        [System.Obsolete]
        [HideInInspector]
        private System.Collections.Generic.List<Color> _colorMaskG = new System.Collections.Generic.List<Color>();

        [SerializeField]
        [HideInInspector]
        [System.Obsolete]
        private bool _channelBEnabled = true;

        [HideInInspector]
        [System.Obsolete]
        [SerializeField]
        private System.Collections.Generic.List<Color> _colorMaskB = new System.Collections.Generic.List<Color>();

        [SerializeField]
        [System.Obsolete]
        [HideInInspector]
        private bool _channelAEnabled = true;

        [HideInInspector]
        [SerializeField]
        [System.Obsolete]
        private System.Collections.Generic.List<Color> _colorMaskA = new System.Collections.Generic.List<Color>();

        /// <summary>
        /// Current per-channel storage. Each channel starts disabled with an empty mask, while the
        /// legacy flags default to enabled.
        /// </summary>
        [SerializeField]
        private MaterialDescriptorChannel _rChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _gChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _bChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _aChannel = new MaterialDescriptorChannel();

        /// <summary>
        /// The defaults, tiling (1,1) and offset (0,0), leave the mask mapping unscaled and
        /// unshifted.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Vector2 _tilingColorMask = new Vector2(1f, 1f);

        [SerializeField] [HideInInspector] private Vector2 _offsetColorMask = new Vector2(0f, 0f);

        /// <summary>
        /// One mask channel: an enable flag, the mask colors, and legacy random settings that
        /// RevertRandom reads.
        /// </summary>
        [System.Serializable]
        public class MaterialDescriptorChannel
        {
            #region Fields

            [SerializeField]
            private bool _channelEnabled = false;
            [SerializeField]
            private System.Collections.Generic.List<Color> _colorMask = new System.Collections.Generic.List<Color>();

            /// <summary>
            /// Legacy per-channel random settings, read only by RevertRandom when it moves them up
            /// to the descriptor level.
            /// </summary>
            [HideInInspector]
            [System.Obsolete]
            [SerializeField]
            public bool _randomColorObsolete;
            [System.Obsolete]
            [HideInInspector]
            [SerializeField]
            public int _blockColorElementObsolete;

            #endregion Fields

            #region Properties

            public bool ChannelEnabled { get => _channelEnabled; set => _channelEnabled = value; }
            public System.Collections.Generic.List<Color> ColorMask { get => _colorMask; set => _colorMask = value; }

            #endregion Properties
            /// <summary>
            /// The finalizer runs on the garbage collector's thread at an unspecified time. It
            /// empties the list, which other objects may still reference after ColorMask was read
            /// or assigned.
            /// </summary>
            ~MaterialDescriptorChannel()
            {
                _colorMask.Clear();
                _colorMask = null;
            }
        }
    }

    /// <summary>
    /// Old-layout descriptor with flat per-channel fields. MaterialDescriptor.ChangeDescriptor
    /// reads its values when _update is true. Channel flags and lists can only be read from
    /// outside.
    /// </summary>
    [System.Obsolete]
    public class MaterialDescriptorObsolete : BaseDescriptor
    {
        #region Fields
        /// <summary>
        /// Gate for ChangeDescriptor: while it is false, the import is refused.
        /// </summary>
        [SerializeField]
        public bool _update;
        [SerializeField] private Renderer _renderer = null;
        [SerializeField] private bool _randomColor;
        [SerializeField] private int _blockColorElement;

        [SerializeField] private bool _channelREnabled = true;
        [SerializeField] private System.Collections.Generic.List<Color> _colorMaskR = new System.Collections.Generic.List<Color>();

        [SerializeField] private bool _channelGEnabled = true;
        [SerializeField] private System.Collections.Generic.List<Color> _colorMaskG = new System.Collections.Generic.List<Color>();

        [SerializeField] private bool _channelBEnabled = true;
        [SerializeField] private System.Collections.Generic.List<Color> _colorMaskB = new System.Collections.Generic.List<Color>();

        [SerializeField] private bool _channelAEnabled = true;
        [SerializeField] private System.Collections.Generic.List<Color> _colorMaskA = new System.Collections.Generic.List<Color>();

        [SerializeField] [HideInInspector] private Vector2 _tilingColorMask = new Vector2(1f, 1f);

        [SerializeField] private Vector2 _offsetColorMask = new Vector2(0f, 0f);
        #endregion Fields

        #region Properties

        public Renderer Renderer { get => _renderer; set => _renderer = value; }
        public bool RandomColor { get => _randomColor; set => _randomColor = value; }
        public int BlockColorElement { get => _blockColorElement; set => _blockColorElement = value; }
        public System.Collections.Generic.List<Color> ColorMaskR { get => _colorMaskR; }
        public System.Collections.Generic.List<Color> ColorMaskG { get => _colorMaskG; }
        public System.Collections.Generic.List<Color> ColorMaskB { get => _colorMaskB; }
        public System.Collections.Generic.List<Color> ColorMaskA { get => _colorMaskA; }
        public bool ChannelREnabled { get => _channelREnabled; }
        public bool ChannelGEnabled { get => _channelGEnabled; }
        public bool ChannelBEnabled { get => _channelBEnabled; }
        public bool ChannelAEnabled { get => _channelAEnabled; }
        public Vector2 TilingColorMask { get => _tilingColorMask; set => _tilingColorMask = value; }
        public Vector2 OffsetColorMask { get => _offsetColorMask; set => _offsetColorMask = value; }
        #endregion Properties

        #region Unity Methods
        private void Reset()
        {
            GetRenderer();
        }
        #endregion Unity Methods

        #region Custom Methods
        /// <summary>
        /// Unlike MaterialDescriptor.GetRenderer this returns nothing; callers read Renderer
        /// afterwards.
        /// </summary>
        public void GetRenderer()
        {
            if (Renderer == null)
                _renderer = GetComponentInChildren<Renderer>();
        }

        public override bool ValidateDescriptor()
        {
            // On Unity objects == null uses Unity's overloaded equality, so a destroyed renderer
            // also fails here.
            if (_renderer == null)
            {
                ValidateMsg = "There is no renderer attached to ColorMaskDescriptor. Please fill";
                return false;
            }
            else return base.ValidateDescriptor();
        }

        private void OnDestroy()
        {
            _colorMaskR.Clear();
            _colorMaskR = null;
            _colorMaskG.Clear();
            _colorMaskG = null;
            _colorMaskB.Clear();
            _colorMaskB = null;
            _colorMaskA.Clear();
            _colorMaskA = null;
        }
        #endregion Custom Methods
    }
}
