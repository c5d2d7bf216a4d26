/*
 * Describes an atlas-textured vehicle part with two lists: prefabs that can be instantiated, and
 * pivot entries. Each pivot entry pairs a transform with an index into the prefab list, a Y
 * position and a random-position flag. Validation requires both lists to be non-empty with a
 * non-null first element before the base checks run. The category is set from code, as the wheel
 * pivot subclass does in its constructor, while the column comes from the inspector.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VehicleTextureDescriptor : BaseDescriptor
{
    #region Enum
    public enum AtlasCategory
    {
        PLATE,
        WHEEL
    }

    public enum OffsetColumn
    {
        ZERO,
        ONE,
        TWO,
        THREE
    }
    #endregion
    #region Serialize
    //Internal Variables

    [SerializeField]
    private List<GameObject> _gosToInstiantate = new List<GameObject>();

    [SerializeField]
    private List<MyList> _transformPivots = new List<MyList>();


    /// <summary>
    /// This field is protected and has no SerializeField, so Unity does not serialize it. Its value
    /// comes from code, through a subclass or the property setter, and not from the inspector.
    /// </summary>
    protected AtlasCategory _vehicleTextureCategory;

    [SerializeField]
    protected OffsetColumn _column;

    #endregion
    #region Public Properties
    public AtlasCategory VehicleTextureCategory { get => _vehicleTextureCategory; set => _vehicleTextureCategory = value; }
    public List<GameObject> GosToInstiantate { get => _gosToInstiantate; set => _gosToInstiantate = value; }
    public List<MyList> TransformPivots { get => _transformPivots; set => _transformPivots = value; }
    /// <summary>
    /// The getter is read-only and visible only to derived types and the same assembly.
    /// </summary>
    protected internal OffsetColumn Column { get => _column; }
    #endregion
    #region Protected Methods
    public override bool ValidateDescriptor()
    {
        //ReSharper disable once ComplexConditionExpression
        if (ObjectUtil.IsNull(GosToInstiantate) || GosToInstiantate.Count.Equals(0) || ObjectUtil.IsNull(GosToInstiantate[0]))
        {
            // The enum name is concatenated into the message, giving for example "There is no
            // WHEEL GOsToInstiantate attached...".
            ValidateMsg = "There is no " + VehicleTextureCategory + " GOsToInstiantate attached to AtlasPivotDescriptor. Please fill";
            return false;
        }

        //ReSharper disable once ComplexConditionExpression
        if (ObjectUtil.IsNull(TransformPivots) || TransformPivots.Count.Equals(0) || ObjectUtil.IsNull(TransformPivots[0]))
        {
            ValidateMsg = "There is no " + VehicleTextureCategory + " TransformPivots attached to AtlasPivotDescriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }
    #endregion
    #region Inner Clases
    [Serializable]
    public class MyList
    {
        #region SerializeField
        [SerializeField]
        private Transform _transformPivot;

        [SerializeField]
        [Tooltip("Hace referencia a la posicion de un elemento en la lista de objetos que se pueden instanciar (GosToInstantiate)")]
        private int _goToInstantiate;

        [SerializeField]
        [Range(0, 10)]
        [Tooltip("Posición a la que queremos que referencien nuestras UVs dentro de la textura en Y axis")]
        private int _objectPositionY;

        [SerializeField]
        [Tooltip("Cuando está activado se utiliza un valor aleatorio para la posición")]
        private bool _randomPositionEnable = true;
        #endregion
        #region Constructor
        /// <summary>
        /// The parameter order differs from the field order: v is the prefab index, r is the random
        /// flag and p is the Y position.
        /// </summary>
        public MyList(Transform child, int v, bool r, int p)
        {
            _transformPivot = child;
            _goToInstantiate = v;
            _randomPositionEnable = r;
            _objectPositionY = p;
        }
        #endregion
        #region Public Asset Properties
        public Transform TransformPivot { get => _transformPivot; }
        public int GoToInstantiate { get => _goToInstantiate; }
        public bool RandomPositionEnable { get => _randomPositionEnable; set => _randomPositionEnable = value; }
        public int ObjectPositionY { get => _objectPositionY; set => _objectPositionY = value; }
        #endregion
    }
    #endregion
}
