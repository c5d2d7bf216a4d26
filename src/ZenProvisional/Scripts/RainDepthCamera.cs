/*
 * Draws rain as an image effect on this camera and spawns splash particles where the rain meets
 * scene depth. Start checks platform support and then starts a coroutine. Every WaitSecondsTR
 * seconds the coroutine sets a flag, and OnPostRender then copies a render texture into a CPU-side
 * texture. Each Update samples random pixels of that copy, turns the red channel into a depth, and
 * emits splash particles at the matching world points. OnRenderImage runs three shader passes to
 * build and composite the rain layer.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public partial class RainDepthCamera : MonoBehaviour
{
    public float m_saturate = 1.0f;
    public bool m_DebugMode = false;
    [Range(1.0f, 10.0f)]
    public float RandomSize = 1.0f;
    public int m_DensityParticles = 10;
    [Range(0.0f, 10.0f)]
    public float m_SparkResolution = 10f;
    [Range(0.0f, 1.0f)]
    public float m_SmokePufsRange = 0.75f;
    public int m_SmokePufDensity = 2;
    [Range(1.0f, 10.0f)]
    public float SmokeRandomSize = 1.0f;
    public ParticleSystem m_Splash_PSystem;
    public ParticleSystem m_SmokePufs_PSystem;
    public Texture2D m_Texture;
    public RenderTexture m_RTexture;
    public Transform m_FollowObject;
    /// <summary>
    /// Must be 32 bit
    /// </summary>
    public Color RandomColor1;
    /// <summary>
    /// Must be 32 bit
    /// </summary>
    public Color RandomColor2;
    public bool DebugRain = false;

    public bool ReadPixelsDelayed = true;
    public float WaitSecondsTR = 1.0f;

    public bool getColors = true;

    bool _postrenderRead = false;

    /// <summary>
    /// ARGBHalf by default; Start switches to RFloat when half-precision textures are not
    /// supported.
    /// </summary>
    protected RenderTextureFormat m_RTFormat = RenderTextureFormat.ARGBHalf;
    protected Material m_Material;
    protected Shader m_Shader;
    protected Camera m_Camera;
    protected Camera m_RWSCamera;
    protected Shader m_ShaderDepthNormal;

    private int texture_Heigth = 0;
    private int texture_Width = 0;

    public Material Material
    {
        get
        {
            // Created on first use. HideAndDontSave keeps it out of the hierarchy and out of saved
            // scenes, and OnDestroy destroys it.
            if (m_Material == null)
            {
                m_Material = new Material(ShaderRain);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    public Shader ShaderRain
    {
        get
        {
            // Shader.Find returns null if no shader has this name; Start only disables the effect
            // when a shader is found but unsupported.
            if (m_Shader == null) m_Shader = Shader.Find("Hidden/SMK/DepthRain");
            return m_Shader;
        }
    }

    public Shader ShaderDepthNormal
    {
        get
        {
            if (m_ShaderDepthNormal == null) m_ShaderDepthNormal = Shader.Find("Hidden/SMK/ShaderRain");
            return m_ShaderDepthNormal;
        }
    }

    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogWarning("RainDepth: Image Effects are not supported on this platform.");
            enabled = false;
            return;
        }

        //is the selected rendertexture format supported by the system?
        if (SystemInfo.supportsRenderTextures)
        {
            // Fallback order is ARGBHalf, then RFloat, and if neither is supported the component
            // disables itself.
            if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
            {
                if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RFloat))
                {
                    Debug.LogWarning("RainDepth: RFloat && Depth RenderTextures are not supported on this platform.");
                    enabled = false;
                    return;
                }
                else
                {
                    m_RTFormat = RenderTextureFormat.RFloat;
                }
            }
        }
        else
        {
            Debug.LogWarning("RainDepth: RenderTextures are not supported on this platform.");
            enabled = false;
            return;
        }

        if (ShaderRain != null && !ShaderRain.isSupported)
        {
            Debug.LogWarning("Unsupported shader (ShaderRain).");
            enabled = false;
        }
        else if (ShaderDepthNormal != null && !ShaderDepthNormal.isSupported)
        {
            Debug.LogWarning("Unsupported shader (DepthNormal).");
            enabled = false;
        }
        else
            StartCoroutine("ReadPixelsAfter");
    }

    void OnEnable()
    {
        m_Camera = GetComponent<Camera>();
        m_Camera.depthTextureMode |= DepthTextureMode.Depth;
        // OnEnable runs before Start, so m_RTexture must already be assigned here. The copy has
        // its size, point filtering and linear colour space.
        m_Texture = new Texture2D(m_RTexture.width, m_RTexture.height, TextureFormat.RGBAHalf, false, true);
        m_Texture.filterMode = FilterMode.Point;
        texture_Heigth = m_Texture.height;
        texture_Width = m_Texture.width;
    }

    void OnDestroy()
    {
        if (m_Material != null) DestroyImmediate(m_Material);
        if (m_RWSCamera != null) DestroyImmediate(m_RWSCamera.gameObject);
        // Destroyed without a null check, unlike the material and camera above.
        DestroyImmediate(m_Texture);
    }

    void OnPreRender()
    {
    }

    /// <summary>
    /// Translate the rain effect from the RenderTexture to the screen 
    /// </summary>
    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {

        // Temporary texture at source size. Normally pass 1 draws rain from the source, the result
        // is bound as _RainTex, and pass 2 composites it onto the destination. With DebugRain,
        // pass 1's output is shown directly.
        RenderTexture temp_rt = RenderTexture.GetTemporary(source.width, source.height);
        Graphics.Blit(temp_rt, temp_rt, Material, 0);
        if (!DebugRain)
        {
            Graphics.Blit(source, temp_rt, Material, 1);
            Material.SetTexture("_RainTex", temp_rt);
            Graphics.Blit(source, destination, Material, 2);
            RenderTexture.ReleaseTemporary(temp_rt);
        }
        else
        {
            RenderTexture.active = temp_rt;
            Graphics.Blit(source, temp_rt, Material, 1);
            Graphics.Blit(temp_rt, destination);
            RenderTexture.ReleaseTemporary(temp_rt);
        }
    }

    void OnPostRender()
    {
        // Reads once per flag set, after this camera has rendered, so the render texture holds the
        // current frame.
        if (_postrenderRead)
        {
            ReadTexture();
            _postrenderRead = false;
        }
    }

    RenderTexture _OldRT;
    private IEnumerator ReadPixelsAfter()
    {
        while (true)
        {
            // Captures the texture before waiting; ReadTexture reads from this captured reference.
            _OldRT = m_RTexture;
            yield return new WaitForSeconds(WaitSecondsTR);
            _postrenderRead = true;
        }
    }

    void ReadTexture()
    {
        // ReadPixels copies from the active render texture, so it must be set first. With
        // ReadPixelsDelayed false the flag is cleared and nothing is read.
        RenderTexture.active = _OldRT;
        if (ReadPixelsDelayed)
        {
            m_Texture.ReadPixels(new Rect(0, 0, m_RTexture.width, m_RTexture.height), 0, 0);
            m_Texture.Apply(false);
        }
    }


    /// <summary>
    /// Scales a 0–255 byte to the range 0–1.
    /// </summary>
    static float divide255 = 1.0f / 255.0f;
    Color32[] colores;
    void Update()
    {
        // GetPixels32 returns a new array on each call. With getColors false, the first snapshot
        // is reused every frame.
        if (getColors || colores == null)
            colores = m_Texture.GetPixels32();
        float zNear = m_Camera.nearClipPlane;
        float zFar = m_Camera.farClipPlane;
        float zRange = zFar - zNear;

        for (int z = 0; z < m_DensityParticles; z++)
        {
            int x = UnityEngine.Random.Range(0, texture_Width);
            int y = UnityEngine.Random.Range(0, texture_Heigth);
            // Row-major index from the bottom-left. A red byte of 128 gives a depth fraction of
            // about 0.502.
            float deepEmit = colores[y * texture_Width + x].r * divide255;

            // A red value of 255 gives exactly 1.0 and is skipped, so no splash is emitted at the
            // far plane.
            if (deepEmit < 1.0f)
            {
                Color RandomColor = RandomColor1;
                float Random_div = Random.Range(0.0f, 1.0f);

                // The same random value picks both colour and size, so RandomColor2 particles come
                // from the larger half of the size range.
                if (Random_div >= 0.5f)
                    RandomColor = RandomColor2;

                // For example, startSize 0.2, Random_div 0.5 and RandomSize 2 give a size of 0.05.
                float random_size = (m_Splash_PSystem.startSize * Random_div) / RandomSize;

                // The texture coordinates are used as screen pixels, so hits line up only when the
                // texture matches the screen size. For example, depth 0.5, far plane 1000 and size
                // 0.05 give z = 499.975.
                Vector3 wp = m_Camera.ScreenToWorldPoint(new Vector3(x, y, deepEmit * m_Camera.farClipPlane - random_size * 0.5f));
                m_Splash_PSystem.Emit(wp, m_Splash_PSystem.startSpeed * Vector3.up, random_size, m_Splash_PSystem.startLifetime, (Color32)RandomColor);
                if (m_DebugMode)
                    Debug.DrawLine(wp, wp + Vector3.up, Color.blue, 1.0f);
            }
        }

        if (m_FollowObject != null)
        {
            // Each frame the camera is moved to the followed object's position plus the offset.
            transform.position = m_FollowObject.position + Offset;
        }
    }
}
