/*
 * Joint descriptor: a joint position transform and whether it sits in front or behind.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class JointDescriptor : BaseVehicleDescriptor {

    [NotNull]
    public Transform jointPosition;


    public enum Position {
        Front,
        Behind
    }

    public Position pos;
}
