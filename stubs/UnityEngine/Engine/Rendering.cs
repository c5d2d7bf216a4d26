// Stand-in for Unity (UnityEngine): cameras, renderers, materials, shaders, meshes and lights. Nothing is drawn:
// each object holds what is set on it and answers it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightmapBakeType { Realtime = 4, Baked = 2, Mixed = 1 }
    public enum MixedLightingMode { IndirectOnly = 0, Shadowmask = 2, Subtractive = 1 }

    // Camera: holds its projection settings; the screen/world conversions are computed from them and the transform.
    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();
        private float? aspectSet;
        private Matrix4x4? projectionSet;

        public Camera() { lock (cameras) cameras.Add(this); }

        // Enabled cameras whose game object is active.
        public static Camera[] allCameras
        {
            get
            {
                lock (cameras)
                {
                    cameras.RemoveAll(c => c.gameObject == null);
                    return cameras.FindAll(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
                }
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float[] layerCullDistances { get; set; } = new float[32];
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        // Size in pixels of what the camera draws to: its target texture, or its part of the screen.
        private Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                if (aspectSet.HasValue) return aspectSet.Value;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set => aspectSet = value;
        }

        public Matrix4x4 projectionMatrix
        {
            get => projectionSet ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set => projectionSet = value;
        }

        // Nothing is drawn here.
        public void Render() { }

        // Direction, in camera space, of the ray through a screen point (pixels).
        private Vector3 ViewDirection(Vector3 screen)
        {
            Rect p = pixelRect;
            float nx = p.width > 0f ? (screen.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (screen.y - p.y) / p.height * 2f - 1f : 0f;
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 dir = t.rotation * ViewDirection(position);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        // The point at position.z units in front of the camera, on the ray through the screen point.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            return t.position + t.rotation * (ViewDirection(position) * position.z);
        }
    }

    // A shader, known by name; property names get stable ids shared by all materials.
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> idNames = new List<string>();

        public Shader() { }

        private Shader(string shaderName) { name = shaderName; }

        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (byName)
            {
                if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader(name);
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = idNames.Count;
                    ids[name] = id;
                    idNames.Add(name);
                }
                return id;
            }
        }

        // No shader is compiled here, so there is nothing to warm up.
        public static void WarmupAllShaders() { }
    }

    // Named values held by a material or a property block.
    public class MaterialProperties
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void CopyFrom(MaterialProperties other)
        {
            values.Clear();
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }

        public void Set(int id, object value) => values[id] = value;
        public void Clear() => values.Clear();

        public T Get<T>(int id, T fallback) => values.TryGetValue(id, out object v) && v is T t ? t : fallback;
    }

    // A material: a shader and the values set on it.
    public class Material : Object
    {
        private static readonly int colorId = Shader.PropertyToID("_Color");
        private static readonly int mainTexId = Shader.PropertyToID("_MainTex");
        private readonly MaterialProperties properties = new MaterialProperties();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties.CopyFrom(source.properties);
            keywords.UnionWith(source.keywords);
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor(colorId); set => SetColor(colorId, value); }
        public Texture mainTexture { get => GetTexture(mainTexId); set => SetTexture(mainTexId, value); }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => properties.Set(id, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => properties.Get(id, 0f);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => properties.Set(id, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => properties.Get(id, new Color(0f, 0f, 0f, 0f));

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => properties.Set(id, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => properties.Get(id, default(Vector4));

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => properties.Set(id, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => properties.Get<Texture>(id, null);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    // Values set per renderer, over those of its materials.
    public class MaterialPropertyBlock
    {
        internal readonly MaterialProperties properties = new MaterialProperties();

        public void Clear() => properties.Clear();

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => properties.Set(id, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => properties.Get(id, 0f);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => properties.Set(id, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => properties.Get(id, new Color(0f, 0f, 0f, 0f));

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => properties.Set(id, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => properties.Get(id, default(Vector4));

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => properties.Set(id, value);

        internal void CopyFrom(MaterialPropertyBlock other) => properties.CopyFrom(other.properties);
    }

    // A renderer: its materials (shared, or its own copies once .material/.materials is read) and property block.
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool ownCopies;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; ownCopies = false; }
        }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
                ownCopies = false;
            }
        }

        private void MakeOwnCopies()
        {
            if (ownCopies) return;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            ownCopies = true;
        }

        public Material material
        {
            get { MakeOwnCopies(); return sharedMaterial; }
            set { sharedMaterial = value; ownCopies = true; }
        }

        public Material[] materials
        {
            get { MakeOwnCopies(); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; ownCopies = true; }
        }

        // World bounds: those of the mesh, when the object has a mesh filter, put through the transform.
        public virtual Bounds bounds
        {
            get
            {
                Transform t = transform;
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.sharedMesh : null;
                return m != null ? Mesh.TransformBounds(m.bounds, t) : new Bounds(t.position, Vector3.zero);
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(block);
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) block.Clear();
            else block.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                return sharedMesh != null ? Mesh.TransformBounds(sharedMesh.bounds, t) : new Bounds(t.position, Vector3.zero);
            }
        }
    }

    // A line through points held in order.
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPositions(Vector3[] points)
        {
            int n = Math.Min(points.Length, positions.Length);
            Array.Copy(points, positions, n);
        }
    }

    public class MeshFilter : Component
    {
        private Mesh own;

        public Mesh sharedMesh { get; set; }

        // Reading .mesh gives this filter its own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (own == null || own != sharedMesh)
                {
                    own = sharedMesh != null ? Mesh.Copy(sharedMesh) : new Mesh();
                    sharedMesh = own;
                }
                return own;
            }
            set { own = value; sharedMesh = value; }
        }
    }

    // A mesh: its vertex arrays, held as set; normals and bounds are computed for real.
    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];
        private Vector4[] tans = new Vector4[0];
        private Vector2[] uvs = new Vector2[0];
        private Color[] cols = new Color[0];
        private int[] tris = new int[0];

        public bool isDynamic { get; private set; }
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        public Vector4[] tangents { get => (Vector4[])tans.Clone(); set => tans = value != null ? (Vector4[])value.Clone() : new Vector4[0]; }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = value != null ? (Color[])value.Clone() : new Color[0]; }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = value != null ? (int[])value.Clone() : new int[0]; }
        public int vertexCount => verts.Length;

        internal static Mesh Copy(Mesh m) => new Mesh
        {
            name = m.name + " Instance", verts = (Vector3[])m.verts.Clone(), norms = (Vector3[])m.norms.Clone(),
            tans = (Vector4[])m.tans.Clone(), uvs = (Vector2[])m.uvs.Clone(), cols = (Color[])m.cols.Clone(),
            tris = (int[])m.tris.Clone(), bounds = m.bounds,
        };

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
            uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
            bounds = default;
        }

        public void MarkDynamic() => isDynamic = true;

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Area-weighted face normals summed at each vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        // The world box around a local box put through a transform (its 8 corners).
        internal static Bounds TransformBounds(Bounds local, Transform t)
        {
            Vector3 e = local.extents;
            var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(t.TransformPoint(local.center + corner));
            }
            return b;
        }
    }

    public struct LightBakingOutput
    {
        public int probeOcclusionLightIndex;
        public int occlusionMaskChannel;
        public LightmapBakeType lightmapBakeType;
        public MixedLightingMode mixedLightingMode;
        public bool isBaked;
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public int cullingMask { get; set; } = -1;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public LightBakingOutput bakingOutput { get; set; }
    }

    public class LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] lods = new LOD[0];

        public bool enabled { get; set; } = true;

        public LOD[] GetLODs() => (LOD[])lods.Clone();
        public void SetLODs(LOD[] value) => lods = value != null ? (LOD[])value.Clone() : new LOD[0];
    }

    public class ReflectionProbe : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    // A sphere for CullingGroup.
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
        public bool wasVisible { get; internal set; }
        public bool hasBecomeVisible => isVisible && !wasVisible;
        public bool hasBecomeInvisible => !isVisible && wasVisible;
    }

    // A set of spheres watched by a camera. No renderer runs here, so no visibility change is ever reported.
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        private BoundingSphere[] spheres = new BoundingSphere[0];
        private int sphereCount;

        public Camera targetCamera { get; set; }
        public StateChanged onStateChanged { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] array) => spheres = array ?? new BoundingSphere[0];
        public void SetBoundingSphereCount(int count) => sphereCount = Math.Min(count, spheres.Length);
        public void Dispose() { spheres = new BoundingSphere[0]; sphereCount = 0; onStateChanged = null; }
    }

    // Debug drawing in the editor's scene view: no scene view here; the calls are accepted and draw nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class QualitySettings
    {
        public static int qualityLevel { get; private set; }
        public static float shadowDistance { get; set; } = 150f;
        public static int shadowCascades { get; set; } = 4;
        public static float shadowCascade2Split { get; set; } = 1f / 3f;
        public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.067f, 0.2f, 0.467f);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => qualityLevel = index;
    }

    // Copies a texture's pixels into another (a null destination is the screen, which holds no pixels here);
    // a material's shader is not run.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            if (dest == null || source == null || ReferenceEquals(source, dest)) return;
            dest.CopyPixelsFrom(source);
        }
    }
}

namespace UnityEngine
{
    // Realtime global illumination: no lighting is computed here, so there is never anything left to converge.
    public static class DynamicGI
    {
        public static bool isConverged => true;
    }
}
