/*
 * Holds the shared geometry that makes hydraulic parts follow the joints rotated by subclasses. A
 * simple cylinder turns its axis to face its link and places the piston on the link. A bellcrank
 * passes two pivot positions and two lengths to a TriangleSolver and aims both arms at the
 * returned point. A telescopic cylinder aims its barrel and then chains its stages outward.
 */
using UnityEngine;

namespace TellaDor.Vehicles
{
    public abstract class MachineryAnimationHandler : BaseUserVehicleBehaviour
    {
        protected void UpdateCylinder(MachineryDescriptor.Cylinder cylinder)
        {
            Vector3 boom = cylinder.link.position - cylinder.axis.position;
            // The up hint is perpendicular to both the cylinder direction and the axis' right
            // vector, which fixes the cylinder's roll as it turns toward the link.
            Vector3 up = Vector3.Cross(boom, cylinder.axis.right);
            cylinder.axis.LookAt(cylinder.link, up);
            cylinder.piston.position = cylinder.link.position;
        }

        protected void UpdateBellcrank(MachineryDescriptor.Bellcrank bellcrank, TriangleSolver triangleSolver, Vector3 up, float bellcrankRotationCorrector)
        {
            Vector3 pointA = bellcrank.axis.position;
            float ab = bellcrank.bellcrankLength;
            Vector3 pointB = bellcrank.bucketAxis.position;
            float abb = bellcrank.bellcrankBucketLength;
            triangleSolver.Update(pointA, ab, pointB, abb, up);
            Vector3 pointC = triangleSolver.PointC;
            // Both arms look at the same point with the same up hint, the solver's Dir scaled by
            // bellcrankRotationCorrector, so a corrector of -1 flips their roll.
            bellcrank.axis.LookAt(pointC, bellcrankRotationCorrector * triangleSolver.Dir);
            bellcrank.bucketAxis.LookAt(pointC, bellcrankRotationCorrector * triangleSolver.Dir);
        }

        protected void UpdateTelescopicCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            UpdateCylinder(telescopicCylinder);
            UpdatePistons(telescopicCylinder);
        }

        private void UpdateCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            Vector3 link = telescopicCylinder.link.position - telescopicCylinder.axis.position;
            // Unlike the simple cylinder, this up hint uses the link's right vector, not the
            // axis'.
            Vector3 up = Vector3.Cross(link, telescopicCylinder.link.right);
            telescopicCylinder.axis.LookAt(telescopicCylinder.link, up);
        }

        private void UpdatePistons(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            var link = telescopicCylinder.link;
            var axis = telescopicCylinder.axis.transform;

            var length = telescopicCylinder.pistons.Length;
            for (int i = 0; i < length; i++)
            {
                MachineryDescriptor.Piston piston = telescopicCylinder.pistons[i];
                // Distance is measured from the previous stage (the barrel for the first) to the
                // link, so a shifting stage extends at most its own length, and a stage with
                // canShift false always sits at full length. For example, a distance of 3 and a
                // length of 2 place the stage 2 along forward.
                float distance = Vector3.Distance(axis.position, link.position);
                float pistonDistance = piston.canShift ? Mathf.Min(distance, piston.length) : piston.length;
                piston.t.position = axis.position + axis.forward * pistonDistance;
                axis = piston.t;
            }
        }
    }
}
