using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

// The project's IDragForce: the public surface of BaseDragForce, which implements it.
public interface IDragForce
{
    Vector3 DragCoefficient { get; }
    Vector3 DragMainVelocity { get; }
    float DragGustModifier { get; }
    Vector3 DragFinalVelocity { get; }
    Vector3 Force { get; }
    Vector3 LocalVelocity { get; }
    Vector3 LocalForce { get; }
    float ForceMagnitude { get; }
    float Area { get; }
    Vector3 WorldCentroid { get; }
    Vector3 AngleOfAttack { get; }
    bool HasOcclusion { get; }
    float CorrectionFactor { get; }
    void SetRigidbody(Rigidbody r);
    void SetDragForceManager(DragForceManager manager);
    Vector3 TransformVector(Vector3 v);
}
