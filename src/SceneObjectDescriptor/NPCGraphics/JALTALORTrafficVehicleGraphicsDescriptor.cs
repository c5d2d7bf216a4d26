/*
 * Holds the graphic parts of a traffic vehicle: chassis renderer, minimap icon, dust particles,
 * dip light, their pivots and an animator, each exposed through a property. ValidateDescriptor
 * checks these references before deferring to the base validation, and OnDestroy releases the
 * chassis materials. EmergencyCarLightsController reads ChasisRenderer from this component.
 */
using UnityEngine;

public class JALTALORTrafficVehicleGraphicsDescriptor : BaseDescriptor
{
    #region Fields
    [SerializeField]
    private Renderer _chasisRenderer;

    [SerializeField]
    private GameObject _minimapIcon;
    [SerializeField]
    private Transform _minimapIconPivot;

    [SerializeField]
    private ParticleSystem _dustParticleSystems;
    [SerializeField]
    private Transform _dustParticleSystemPivot;

    [SerializeField]
    private Light _dipLight;
    [SerializeField]
    private Transform _dipLightPivot;

    [SerializeField]
    private Animator _animator;

    private MaterialPropertyBlock _materialPropertyBlock;
    #endregion

    #region properties

    /// <summary>
    /// Checks run in order and stop at the first missing reference, setting ValidateMsg and
    /// returning false. Each pivot is checked together with its object, so either one missing fails
    /// the same check.
    /// </summary>
    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(ChasisRenderer))
        {
            ValidateMsg = "There is no ChasisRenderer attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(MinimapIconPivot) || ObjectUtil.IsNull(MinimapIcon))
        {
            ValidateMsg = "There is no MinimapIcon attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(DustParticleSystemPivot) || ObjectUtil.IsNull(DustParticleSystem))
        {
            ValidateMsg = "There is no DustParticleSystem attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(DipLightPivot) || ObjectUtil.IsNull(DipLight))
        {
            ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(VehicleAnimator))
        {
            ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
        }

        // The base class decides the result only when all the earlier checks pass.
        return base.ValidateDescriptor();
    }

    /// <summary>
    /// Setters let code replace any reference after the inspector assigns it, and
    /// ValidateDescriptor checks whatever values are current when it is called.
    /// </summary>
    public GameObject MinimapIcon
    {
        get { return _minimapIcon; }
        set { _minimapIcon = value; }
    }

    public Renderer ChasisRenderer
    {
        get
        {
            return _chasisRenderer;
        }

        set
        {
            _chasisRenderer = value;
        }
    }

    public Light DipLight
    {
        get
        {
            return _dipLight;
        }

        set
        {
            _dipLight = value;
        }
    }

    public ParticleSystem DustParticleSystem
    {
        get
        {
            return _dustParticleSystems;
        }

        set
        {
            _dustParticleSystems = value;
        }
    }

    public Animator VehicleAnimator
    {
        get
        {
            return _animator;
        }

        set
        {
            _animator = value;
        }
    }

    public Transform MinimapIconPivot
    {
        get
        {
            return _minimapIconPivot;
        }

        set
        {
            _minimapIconPivot = value;
        }
    }

    public Transform DustParticleSystemPivot
    {
        get
        {
            return _dustParticleSystemPivot;
        }

        set
        {
            _dustParticleSystemPivot = value;
        }
    }

    public Transform DipLightPivot
    {
        get
        {
            return _dipLightPivot;
        }

        set
        {
            _dipLightPivot = value;
        }
    }

    /// <summary>
    /// These setters can be reached only from derived classes or from code in the same assembly.
    /// </summary>
    public Light DipLightClone { get; protected internal set; }
    public ParticleSystem DustParticleClone { get; protected internal set; }

    #endregion

    #region Methods

    [SerializeField]
    private void OnDestroy()
    {
        // Renderer.materials returns per-renderer material instances, which are not freed along
        // with the object, so each one is destroyed here.
        for (int i = 0; i < ChasisRenderer.materials.Length; i++)
        {
            Destroy(ChasisRenderer.materials[i]);
        }
    }

    #endregion
}
