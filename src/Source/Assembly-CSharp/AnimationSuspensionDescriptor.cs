using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Simple bridge to connect body and animator for suspension
/// and reuses OverrideBehaviour to select behaviour for defined animations overriden in VehicleResources.txt
/// </summary>
[DisallowMultipleComponent]
[RequireComponent( typeof(Animator) )]
public class AnimationSuspensionDescriptor : MonoBehaviour {

    [FormerlySerializedAs("BodyTransform")]
    [NotNull]
    public Transform bodyTransform;

    [NotNull]
    [FormerlySerializedAs("Animator")]
    public Animator animator;

    public bool OverrideBehaviour = false;


    [Range(0,1)]
    public float OverrideFrontSuspension;
    [Range( 0 , 1 )]
    public float OverrideRearSuspension;

    public Vector3 SuspensionFailureOffset;
}
