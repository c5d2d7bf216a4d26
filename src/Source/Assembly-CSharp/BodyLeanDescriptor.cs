using UnityEngine;

/// <summary>
/// Descriptor for the body lean that it could be inside on a body
/// but constrained to its behaviour because there are vehicles with 
/// a special body but the same base and behaviours
/// It contaisn the body to push it down
/// </summary>
public class BodyLeanDescriptor : BaseVehicleDescriptor {

    /// <summary>
    /// The body where the carriage is. It might
    /// be the lowest part of the body
    /// </summary>
    [NotNull]
    public Transform body;

    /// <summary>
    /// How far will the body lean
    /// down
    /// </summary>
    public float bodyMaxLean = 17f;
}
