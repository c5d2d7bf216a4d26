// Solves the third corner of a linkage triangle (bellcranks of machinery arms): from corner A, side AC, corner B and side BC,
// on the side of AB given at construction (+1 or -1) relative to an up direction.
using UnityEngine;

namespace TellaDor.Vehicles
{
    public class TriangleSolver
    {
        private readonly float side;

        public Vector3 PointC { get; private set; }

        // Direction from the line AB towards C, in the triangle's plane.
        public Vector3 Dir { get; private set; }

        public TriangleSolver(float side)
        {
            this.side = side;
        }

        public void Update(Vector3 pointA, float lengthAC, Vector3 pointB, float lengthBC, Vector3 up)
        {
            Vector3 ab = pointB - pointA;
            float d = ab.magnitude;
            if (d < 1e-6f)
            {
                Dir = up.normalized;
                PointC = pointA + Dir * lengthAC;
                return;
            }
            Vector3 e = ab / d;

            // Part of the up direction across AB: the plane where C lies.
            Vector3 n = up - Vector3.Dot(up, e) * e;
            if (n.sqrMagnitude < 1e-8f) n = Vector3.Cross(e, Vector3.right);
            if (n.sqrMagnitude < 1e-8f) n = Vector3.Cross(e, Vector3.forward);
            n.Normalize();

            // Law of cosines: distance along AB to the foot of C, and height of C over AB (0 when the sides cannot meet).
            float x = (lengthAC * lengthAC - lengthBC * lengthBC + d * d) / (2f * d);
            float h = Mathf.Sqrt(Mathf.Max(0f, lengthAC * lengthAC - x * x));

            Dir = side * n;
            PointC = pointA + e * x + Dir * h;
        }
    }
}
