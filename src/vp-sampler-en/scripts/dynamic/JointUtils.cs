/*
 * Couples a rear vehicle to the vehicle in front of it. The rear vehicle's front joint descriptor
 * is joined to the front vehicle's behind descriptor, using the rear vehicle's VPVehicleJoint
 * components. The constructor resolves the anchors and picks the main joint. Connect enables the
 * joints, aligns the rear vehicle and snaps it into place. Disconnect disables the joints again.
 * Connect and Disconnect both walk otherJoints, so they need to be called before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

public class JointUtils
{
    private VehicleBase frontVehicle;
    private VehicleBase behindVehicle;
    private Transform behindAnchor;
    private Transform frontAnchor;

    private VPVehicleJoint joint;
    private IEnumerable<AuxiliarJoint> otherJoints;

    public static JointUtils Create(VehicleBase frontVehicle, VehicleBase behindVehicle)
    {
        return new JointUtils(frontVehicle, behindVehicle);
    }

    public JointUtils(VehicleBase frontVehicle, VehicleBase behindVehicle)
    {
        this.frontVehicle = frontVehicle;
        this.behindVehicle = behindVehicle;

        // Anchors are crossed on purpose: the rear vehicle's front point meets the front vehicle's
        // behind point.
        behindAnchor = GetFrontJointDescritor(behindVehicle).jointPosition;
        frontAnchor = GetBehindJointDescritor(frontVehicle).jointPosition;
        
        GetVehicleJoint(out joint, out otherJoints);
    }

    public void Connect()
    {
        foreach (AuxiliarJoint aux in otherJoints)
        {
            aux.Connect();
        }

        // The main joint is pointed at the front vehicle's anchor before it is enabled.
        joint.otherAnchor = frontAnchor;
        joint.enabled = true;
        // Alignment comes before Reposition, so the anchor offset is measured after the rotation.
        behindVehicle.transform.forward = frontVehicle.transform.forward;
        Reposition();
    }

    public void Reposition()
    {
        // Front anchor at (0,0,5) and rear anchor at (0,0,3) give (0,0,2), which moves the rear
        // vehicle 2 units forward so the anchors meet.
        Vector3 diff = frontAnchor.position - behindAnchor.position;
        behindVehicle.transform.Translate(diff, Space.World);
    }

    public void Disconnect()
    {
        joint.enabled = false;
        foreach (AuxiliarJoint aux in otherJoints)
        {
            aux.Disconnect();
        }
    }

    private void GetVehicleJoint(out VPVehicleJoint mainJoint, out IEnumerable<AuxiliarJoint> auxiliarJoints)
    {
        // Sorting puts the most forward joint first, and that one becomes the main joint.
        VPVehicleJoint[] joints = behindVehicle.GetComponentsInChildren<VPVehicleJoint>();
        Array.Sort(joints, Sort);
        mainJoint = joints[0];
        // The iterator is lazy, so it is re-evaluated on each foreach. It includes the main joint
        // too if that joint has a Rigidbody.
        auxiliarJoints = GetAuxiliarJoints(joints);
    }

    private IEnumerable<AuxiliarJoint> GetAuxiliarJoints(IEnumerable<VPVehicleJoint> joints)
    {
        foreach (VPVehicleJoint joint in joints)
        {
            Rigidbody rb = joint.GetComponent<Rigidbody>();
            if (rb != null)
                yield return new AuxiliarJoint(joint, rb);
        }
    }

    public void Dispose()
    {
        otherJoints = null;
    }

    private int Sort(VPVehicleJoint a, VPVehicleJoint b)
    {
        // Takes b's local z in a's frame and rounds it up. b at z 0.4 gives 1, so a sorts after b.
        // z -0.4 gives 0, so the two count as equal.
        return Mathf.CeilToInt(a.transform.InverseTransformPoint(b.transform.position).z);
    }

    public static JointDescriptor GetFrontJointDescritor(Component component)
    {
        return GetJointDescriptor(component, JointDescriptor.Position.Front);
    }

    public static JointDescriptor GetBehindJointDescritor(Component component)
    {
        return GetJointDescriptor(component, JointDescriptor.Position.Behind);
    }

    /// <summary>
    /// Inactive descriptors are included. A single descriptor is returned whatever its position.
    /// Otherwise First throws InvalidOperationException when none matches pos.
    /// </summary>
    private static JointDescriptor GetJointDescriptor(Component component, JointDescriptor.Position pos)
    {
        JointDescriptor[] jointDescriptors = component.GetComponentsInChildren<JointDescriptor>(true);
        if (jointDescriptors.Length == 1)
        {
            return jointDescriptors[0];
        }

        return jointDescriptors.First(descriptor => descriptor.pos == pos);
    }

    /// <summary>
    /// Pairs a joint with its Rigidbody so that both are switched together.
    /// </summary>
    public class AuxiliarJoint
    {
        private readonly VPVehicleJoint joint;
        private readonly Rigidbody rb;

        public AuxiliarJoint(VPVehicleJoint joint, Rigidbody rb)
        {
            this.joint = joint;
            this.rb = rb;
        }

        public void Connect()
        {
            rb.isKinematic = false;
            joint.enabled = true;
        }

        /// <summary>
        /// Becomes kinematic and resets local rotation so that the part stays put while detached.
        /// </summary>
        public void Disconnect()
        {
            joint.enabled = false;
            rb.isKinematic = true;
            joint.transform.localRotation = Quaternion.identity;
        }
    }
}
