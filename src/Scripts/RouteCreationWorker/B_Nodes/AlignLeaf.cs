/*
 * Rotates a leaf toward its lane's next point. The up vector from CalculateUp is passed as
 * LookRotation's forward axis, and the direction to the next point as its up hint.
 */
using UnityEngine;

namespace RouteCreator
{
    public class AlignLeaf : Leaf
    {
        protected override Quaternion GetRotation()
        {
            var position = GetPosition();
            var next = GetNextPosition();
            var up = CalculateUp(position);
            
            var dir =  next - position;
            return Quaternion.LookRotation(up, dir);
        }

        private Vector3 GetNextPosition()
        {
            var points = lanes[LaneId].points;
            var id = PointId + 1;
            
            // At the lane's last point, the next position is Vector3.zero, so the direction then
            // points toward the origin.
            return id >= points.Length ? Vector3.zero : points[id].point;
        }
    }
}
