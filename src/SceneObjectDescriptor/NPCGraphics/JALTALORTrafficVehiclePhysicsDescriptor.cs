/*
 * Keeps Inspector-assigned references to a traffic vehicle's front and back wheel colliders and
 * its main collider. Read-only properties expose them, but the lists themselves are returned, so
 * callers can change their contents.
 */
using System.Collections.Generic;
using UnityEngine;

public class JALTALORTrafficVehiclePhysicsDescriptor : JALTALORBehaviour {
    #region Attributes
    [SerializeField]
    private List<WheelCollider> _frontWheels;

    [SerializeField]
    private List<WheelCollider> _backWheels;

    [SerializeField]
    private Collider _collider;
    #endregion

    #region Properties
    public List<WheelCollider> FrontWheels
    {
        get { return _frontWheels; }
    }

    public List<WheelCollider> BackWheels
    {
        get { return _backWheels; }
    }

    public Collider VehicleCollider
    {
        get { return _collider; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Overrides the base disable hook with an empty body.
    /// </summary>
    public override void JALTALOROnDisable()
    {
    }
    #endregion
}
