// Stand-in for Unity (UnityEngine): physics. Each fixed step the bodies move by their velocities (no gravity or contacts:
// no ground would hold a body up), then a joint with locked linear motion holds its body at its anchor; the queries
// (Raycast, Linecast, BoxCastAll...) test rays against the colliders that exist, with their shapes in world space;
// triggers get their enter/stay/exit messages from the boxes around the shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }
    public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112,
        FreezeAll = 126,
    }

    // A set of layers, as a bit mask. Layer names: Unity's built-in ones; a project layer gets the next free
    // user layer (8..31) the first time its name is asked for, and keeps it.
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        private int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int i = Array.IndexOf(names, layerName);
                if (i >= 0) return i;
                for (int l = 8; l < 32; l++)
                    if (names[l] == null) { names[l] = layerName; return l; }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (names) return names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }

        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    // A body: holds its state; forces change the velocities at once, as one fixed step (Time.fixedDeltaTime) would, and
    // each fixed step a body that is not kinematic moves its centre of mass by its velocity and turns about it.
    public class Rigidbody : Component
    {
        private static readonly List<Rigidbody> all = new List<Rigidbody>();
        private Vector3? inertiaSet;

        public Rigidbody() { lock (all) all.Add(this); }

        // What holds the body, as the solver's contacts would: called each fixed step, with the step's forces in the
        // velocities, before the body moves (VPP's wheels on the ground set it).
        internal Action<float> constraint;

        internal static void Step(float dt)
        {
            List<Rigidbody> moving;
            lock (all)
            {
                all.RemoveAll(b => b.gameObject == null);
                moving = all.FindAll(b => !b.isKinematic && b.gameObject.activeInHierarchy);
            }
            foreach (Rigidbody b in moving)
            {
                b.constraint?.Invoke(dt);
                b.transform.position += b.velocity * dt + b.transform.rotation * b.centerOfMass;
                Vector3 w = b.angularVelocity;
                if (w != Vector3.zero) b.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * b.transform.rotation;
                b.transform.position -= b.transform.rotation * b.centerOfMass;
            }
            ConfigurableJoint.Hold(moving, dt);
        }

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        // In the body's local space; the origin unless set.
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.position + transform.rotation * centerOfMass;
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = 1e32f;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public RigidbodyInterpolation interpolation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        // Unless set, the tensor of a unit box of this mass.
        public Vector3 inertiaTensor
        {
            get => inertiaSet ?? new Vector3(mass / 6f, mass / 6f, mass / 6f);
            set => inertiaSet = value;
        }

        public void ResetInertiaTensor() => inertiaSet = null;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        // A sleeping body is at rest.
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }

        private Vector3 VelocityChange(Vector3 amount, ForceMode mode, float inverseMass)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return amount;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount * inverseMass;
                default: return amount * (inverseMass * Time.fixedDeltaTime);
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += VelocityChange(force, mode, mass > 0f ? 1f / mass : 0f);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

        // Torque, in world space, turned into angular velocity through the (diagonal) inertia tensor.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Quaternion frame = transform.rotation * inertiaTensorRotation;
            Vector3 local = Quaternion.Inverse(frame) * torque;
            Vector3 i = inertiaTensor;
            bool scaleByInertia = mode == ForceMode.Force || mode == ForceMode.Impulse;
            if (scaleByInertia)
                local = new Vector3(i.x > 0f ? local.x / i.x : 0f, i.y > 0f ? local.y / i.y : 0f, i.z > 0f ? local.z / i.z : 0f);
            angularVelocity += frame * VelocityChange(local, mode, 1f);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);

        // A force at a world point: the force on the body plus the torque of its arm about the body's centre of mass.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position - transform.rotation * centerOfMass, force), mode);
        }
    }

    // What a query found.
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
    }

    // A collision, as passed to OnCollisionEnter/Stay/Exit.
    public class Collision
    {
        private readonly ContactPoint[] contactPoints;

        public Collision(Collider collider, ContactPoint[] contacts, Vector3 impulse, Vector3 relativeVelocity)
        {
            this.collider = collider;
            contactPoints = contacts ?? new ContactPoint[0];
            this.impulse = impulse;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector3 impulse { get; }
        public Vector3 relativeVelocity { get; }
        public int contactCount => contactPoints.Length;
        public ContactPoint[] contacts => (ContactPoint[])contactPoints.Clone();
        public ContactPoint GetContact(int index) => contactPoints[index];
    }

    // A collider. Each kind gives its shape in world space for the queries; every collider that exists is known
    // to Physics, which skips the disabled ones and those of inactive objects.
    public class Collider : Component
    {
        private static readonly List<Collider> all = new List<Collider>();

        public Collider() { lock (all) all.Add(this); }

        internal static List<Collider> Live()
        {
            lock (all)
            {
                all.RemoveAll(c => c.gameObject == null);
                return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
            }
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        public PhysicMaterial material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new PhysicMaterial("Default (Instance)");
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World-space box around the shape.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // Intersection of a world ray with the shape: the distance along the (unit) direction, and the normal.
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = ray.direction.normalized;
            if (!Intersect(ray.origin, dir, maxDistance, out float d, out Vector3 n)) return false;
            hitInfo = new RaycastHit { point = ray.origin + dir * d, normal = n, distance = d, collider = this };
            return true;
        }

        // Helpers to put a world ray into the local frame of the transform (rotation, then scale) and back.
        internal void ToLocal(Vector3 origin, Vector3 dir, out Vector3 lo, out Vector3 ld)
        {
            Transform t = transform;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 s = SafeScale(t.lossyScale);
            lo = Div(inv * (origin - t.position), s);
            ld = Div(inv * dir, s);
        }

        internal Vector3 ToWorldPoint(Vector3 local)
        {
            Transform t = transform;
            return t.position + t.rotation * Vector3.Scale(local, t.lossyScale);
        }

        internal Vector3 ToWorldNormal(Vector3 localNormal)
        {
            Transform t = transform;
            return (t.rotation * Div(localNormal, SafeScale(t.lossyScale))).normalized;
        }

        internal static Vector3 SafeScale(Vector3 s) =>
            new Vector3(Mathf.Abs(s.x) < 1e-6f ? 1e-6f : s.x, Mathf.Abs(s.y) < 1e-6f ? 1e-6f : s.y, Mathf.Abs(s.z) < 1e-6f ? 1e-6f : s.z);

        internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        // Ray against an axis-aligned box (slab method); t in units of the ray direction.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tHit, out Vector3 n)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            n = Vector3.zero;
            Vector3 nMin = Vector3.zero;
            for (int a = 0; a < 3; a++)
            {
                float oa = o[a], da = d[a];
                if (Mathf.Abs(da) < 1e-12f)
                {
                    if (oa < min[a] || oa > max[a]) { tHit = 0f; return false; }
                    continue;
                }
                float t1 = (min[a] - oa) / da, t2 = (max[a] - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    nMin = Vector3.zero;
                    nMin[a] = sign;
                }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) { tHit = 0f; return false; }
            }
            if (tMax < 0f) { tHit = 0f; return false; }
            // A ray starting inside the box does not hit it, as in Unity.
            if (tMin < 0f) { tHit = 0f; return false; }
            tHit = tMin;
            n = nMin;
            return true;
        }

        // Hit found in a local frame: turned into a world distance and normal.
        internal bool FinishLocalHit(Vector3 origin, Vector3 lo, Vector3 ld, float t, Vector3 localNormal, float maxDistance,
            out float distance, out Vector3 normal)
        {
            Vector3 world = ToWorldPoint(lo + ld * t);
            distance = (world - origin).magnitude;
            normal = ToWorldNormal(localNormal);
            return distance <= maxDistance;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(ToWorldPoint(center), Vector3.zero);
                Vector3 e = size * 0.5f;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(ToWorldPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            ToLocal(origin, dir, out Vector3 lo, out Vector3 ld);
            Vector3 e = size * 0.5f;
            if (!RayBox(lo, ld, center - e, center + e, out float t, out Vector3 n)) return false;
            return FinishLocalHit(origin, lo, ld, t, n, maxDistance, out distance, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(ToWorldPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = ToWorldPoint(center);
            return RaySphere(origin, dir, c, WorldRadius, maxDistance, out distance, out normal);
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d);
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return false; // starts inside
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            normal = (o + d * t - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        // World end points of the inner segment and the world radius.
        internal void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            float axisScale = Mathf.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
            float crossScale = direction == 0 ? Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))
                : direction == 1 ? Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)) : Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            r = radius * crossScale;
            float half = Mathf.Max(0f, height * axisScale * 0.5f - r);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            Vector3 c = ToWorldPoint(center);
            Vector3 w = (transform.rotation * axis) * half;
            a = c - w;
            b = c + w;
        }

        public override Bounds bounds
        {
            get
            {
                Segment(out Vector3 a, out Vector3 b, out float r);
                var box = new Bounds(a, new Vector3(2f * r, 2f * r, 2f * r));
                box.Encapsulate(new Bounds(b, new Vector3(2f * r, 2f * r, 2f * r)));
                return box;
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return RayCapsule(origin, dir, a, b, r, maxDistance, out distance, out normal);
        }

        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity; normal = Vector3.zero;
            bool found = false;
            // The two end spheres.
            foreach (Vector3 c in new[] { a, b })
                if (SphereCollider.RaySphere(o, d, c, r, maxDistance, out float ts, out Vector3 ns) && ts < distance)
                { distance = ts; normal = ns; found = true; }
            // The cylinder between them.
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = ab / len;
                Vector3 ao = o - a;
                Vector3 dp = d - u * Vector3.Dot(d, u);
                Vector3 op = ao - u * Vector3.Dot(ao, u);
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(dp, op), qc = Vector3.Dot(op, op) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f && qc > 0f)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(ao + d * t, u);
                    if (t >= 0f && t <= maxDistance && along >= 0f && along <= len && t < distance)
                    {
                        distance = t;
                        Vector3 p = o + d * t;
                        normal = (p - (a + u * along)).normalized;
                        found = true;
                    }
                }
            }
            if (!found) distance = 0f;
            return found;
        }
    }

    // A collider whose shape is a mesh; rays are tested against its triangles.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        public override Bounds bounds => sharedMesh != null ? Mesh.TransformBounds(sharedMesh.bounds, transform) : base.bounds;

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (sharedMesh == null) return false;
            ToLocal(origin, dir, out Vector3 lo, out Vector3 ld);
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            float best = float.PositiveInfinity;
            Vector3 bestN = Vector3.zero;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 p0 = v[tri[i]], p1 = v[tri[i + 1]], p2 = v[tri[i + 2]];
                Vector3 e1 = p1 - p0, e2 = p2 - p0;
                Vector3 pv = Vector3.Cross(ld, e2);
                float det = Vector3.Dot(e1, pv);
                if (Mathf.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 tv = lo - p0;
                float u = Vector3.Dot(tv, pv) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float w = Vector3.Dot(ld, qv) * inv;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, qv) * inv;
                if (t >= 0f && t < best)
                {
                    best = t;
                    bestN = Vector3.Cross(e1, e2);
                    if (Vector3.Dot(bestN, ld) > 0f) bestN = -bestN;
                }
            }
            if (float.IsPositiveInfinity(best)) return false;
            return FinishLocalHit(origin, lo, ld, best, bestN, maxDistance, out distance, out normal);
        }
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public bool detectCollisions { get; set; } = true;

        public override Bounds bounds
        {
            get
            {
                Vector3 c = ToWorldPoint(center);
                return new Bounds(c, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius));
            }
        }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
        public float force { get; set; }
        public float forwardSlip { get; set; }
        public float sidewaysSlip { get; set; }
    }

    // A wheel: holds its settings; its ground is found by a ray down the suspension.
    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float mass { get; set; } = 20f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; set; }
        public WheelFrictionCurve forwardFriction { get; set; }
        public WheelFrictionCurve sidewaysFriction { get; set; }

        private bool FindGround(out RaycastHit hit)
        {
            Transform t = transform;
            Vector3 top = ToWorldPoint(center);
            Vector3 down = -(t.up);
            hit = default;
            RaycastHit best = default;
            bool found = false;
            foreach (Collider c in Live())
            {
                if (c == this || c.isTrigger || c.attachedRigidbody == attachedRigidbody && attachedRigidbody != null) continue;
                if (c.Raycast(new Ray(top, down), out RaycastHit h, suspensionDistance + radius) && (!found || h.distance < best.distance))
                { best = h; found = true; }
            }
            hit = best;
            return found;
        }

        public bool isGrounded => FindGround(out _);

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            if (!FindGround(out RaycastHit h)) return false;
            Transform t = transform;
            hit = new WheelHit { collider = h.collider, point = h.point, normal = h.normal, forwardDir = t.forward, sidewaysDir = t.right };
            return true;
        }

        // Wheel centre: at full droop, or lifted onto the ground; turned by the steer angle.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Transform t = transform;
            Vector3 top = ToWorldPoint(center);
            float travel = suspensionDistance;
            if (FindGround(out RaycastHit h)) travel = Mathf.Clamp(h.distance - radius, 0f, suspensionDistance);
            pos = top - t.up * travel;
            quat = t.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public Vector3 axis { get; set; } = new Vector3(1f, 0f, 0f);
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }
    }

    public class FixedJoint : Joint { }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;

        private static readonly List<ConfigurableJoint> all = new List<ConfigurableJoint>();

        public ConfigurableJoint() { lock (all) all.Add(this); }

        // After the bodies moved: a joint whose linear motion is locked brings its body's anchor onto the connected body's
        // anchor. Free to turn about its up axis, the body first turns about its centre (that of its colliders' boxes, as
        // Unity's centre of mass comes from its colliders) so that the way from the centre to the anchor points, seen from
        // above, at the anchor's new place: it trails, as a trailer on its kingpin. The velocities take what the joint moved,
        // shared by the masses with a moving connected body (a tractor feels the trailer it pulls).
        internal static void Hold(List<Rigidbody> moving, float dt)
        {
            List<ConfigurableJoint> joints;
            lock (all) { all.RemoveAll(j => j.gameObject == null); joints = new List<ConfigurableJoint>(all); }
            foreach (ConfigurableJoint j in joints)
            {
                Rigidbody body = j.GetComponent<Rigidbody>();
                if (j.connectedBody == null || !moving.Contains(body) || j.xMotion != ConfigurableJointMotion.Locked
                    || j.yMotion != ConfigurableJointMotion.Locked || j.zMotion != ConfigurableJointMotion.Locked) continue;
                Transform t = body.transform;
                Vector3 target = j.connectedBody.transform.TransformPoint(j.connectedAnchor);
                if (j.angularYMotion == ConfigurableJointMotion.Free)
                {
                    Vector3 centre = Vector3.zero;
                    int n = 0;
                    foreach (Collider c in Collider.Live())
                        if (c.attachedRigidbody == body) { centre += c.bounds.center; n++; }
                    centre = n > 0 ? centre / n : t.position;
                    Vector3 from = t.TransformPoint(j.anchor) - centre, to = target - centre;
                    float yaw = Vector3.SignedAngle(new Vector3(from.x, 0f, from.z), new Vector3(to.x, 0f, to.z), Vector3.up);
                    Quaternion turn = Quaternion.AngleAxis(yaw, Vector3.up);
                    body.angularVelocity += Vector3.up * (yaw * Mathf.Deg2Rad / dt);
                    t.rotation = turn * t.rotation;
                    t.position = centre + turn * (t.position - centre);
                }
                Vector3 shift = target - t.TransformPoint(j.anchor);
                body.velocity += shift / dt;
                t.position += shift;
                if (!moving.Contains(j.connectedBody)) continue;
                Vector3 share = shift / dt * (body.mass / (body.mass + j.connectedBody.mass));
                body.velocity -= share;
                j.connectedBody.velocity -= share;
            }
        }
    }

    // Scene queries over the colliders that exist.
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int AllLayers = ~0;

        private static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // A fixed step's trigger messages: a trigger whose box overlaps that of a collider with another rigidbody gets
        // OnTriggerEnter, then OnTriggerStay while they overlap, then OnTriggerExit; each side is told of the other.
        internal static void StepTriggers()
        {
            List<Collider> live = Collider.Live();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live)
                if (t.isTrigger)
                    foreach (Collider o in live)
                        if (o != t && o.attachedRigidbody != null && o.attachedRigidbody != t.attachedRigidbody && t.bounds.Intersects(o.bounds))
                            now.Add((t, o));
            foreach (var pair in now) Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching) if (!now.Contains(pair)) Tell(pair, "OnTriggerExit");
            touching = now;
        }

        private static void Tell((Collider t, Collider o) pair, string message)
        {
            if (pair.t.gameObject != null) StandIn.Messages.SendTo(pair.t.gameObject, message, pair.o);
            if (pair.o.gameObject != null) StandIn.Messages.SendTo(pair.o.gameObject, message, pair.t);
        }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            lock (ignoredPairs)
            {
                if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
                else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            lock (ignoredPairs) return ignoredPairs.Contains((collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            lock (ignoredLayers)
            {
                if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
                else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            lock (ignoredLayers) return ignoredLayers.Contains((layer1, layer2));
        }

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
                if (!hitTriggers) return false;
            }
            return true;
        }

        // All hits of a ray, nearest first.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Collider.Live())
            {
                if (!Accepts(c, layerMask, q)) continue;
                if (c.Intersect(origin, dir, maxDistance, out float d, out Vector3 n))
                    hits.Add(new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, queryTriggerInteraction);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }

        // The colliders whose world box comes within the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Collider.Live().FindAll(c => Accepts(c, layerMask, queryTriggerInteraction) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        // A box swept along a direction: each collider's world box, grown by the half extents of the swept box
        // (turned by its orientation), is tested against the ray of the box centre.
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            Vector3 dir = direction.normalized;
            var swept = new Bounds(Vector3.zero, Vector3.zero);
            for (int i = 0; i < 8; i++)
                swept.Encapsulate(orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x,
                    (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
            Vector3 grow = swept.extents;
            foreach (Collider c in Collider.Live())
            {
                if (!Accepts(c, layerMask, queryTriggerInteraction)) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min - grow, max = b.max + grow;
                if (!Collider.RayBox(center, dir, min, max, out float t, out Vector3 n) || t > maxDistance) continue;
                Vector3 p = center + dir * t;
                hits.Add(new RaycastHit { point = b.ClosestPoint(p), normal = n, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
