/*
 * Builds, animates and edits one square tile of a deformable terrain. Initialize creates a
 * high-res child mesh, a hidden low-res child mesh and a MeshCollider on a coarser collision mesh,
 * all seeded from the region of the shared height array that starts at (ini_X, ini_Y). Each
 * mUpdate call moves the vertex heights a step toward their targets over visualFrame calls, copies
 * paint values into vertex colors and rebuilds the low-res mesh. When its countdowns reach zero it
 * refreshes the collider, and on a timer it refreshes normals and tangents. Edits go back through
 * mParent as flat vertex indices, and Set_Dirty restarts the countdowns.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services;

public partial class MeshController : MonoBehaviour
{
    /// <summary>
    /// Spacing between neighbouring vertices along local x; column j sits at x = j * Length_X.
    /// Width_Y is the same spacing along local z for row i.
    /// </summary>
    [System.NonSerialized]
    public float Length_X;
    [System.NonSerialized]
    public float Width_Y;

    /// <summary>
    /// Vertex counts per row and per column; Create_Mesh sizes every per-vertex array as Num_X *
    /// Num_Y, so both must be set before Initialize.
    /// </summary>
    [System.NonSerialized]
    public int Num_X;
    [System.NonSerialized]
    public int Num_Y;

    /// <summary>
    /// Offset of this tile into the shared height arrays: tile vertex (row i, column j) reads
    /// VertexArray[ini_X + i, ini_Y + j].
    /// </summary>
    [System.NonSerialized]
    public int ini_X;
    [System.NonSerialized]
    public int ini_Y;
    [System.NonSerialized]
    public int Tiles;

    /// <summary>
    /// Set in Initialize to 2 * (Num_X - 1)^2, two triangles per grid cell; for Num_X = 33 that is
    /// 2 * 32 * 32 = 2048.
    /// </summary>
    [System.NonSerialized]
    public int Num_Tri;
    /// <summary>
    /// Lerp weight between prevValue and actualValue, used only on the settling frame (visualFrame
    /// == 0) of mUpdate.
    /// </summary>
    [System.NonSerialized]
    public float ColorModFactor =0;

    [System.NonSerialized]
    public int Mesh_ID;
    /// <summary>
    /// Stays false until the first settling frame in mUpdate; UpdateCollider does nothing while it
    /// is false.
    /// </summary>
    private bool meshReady = false;
    public bool dirty = true;

    /// <summary>
    /// Reset to true at the start of each mUpdate and cleared when any vertex still has a nonzero
    /// step; it decides whether the collider may refresh when colFrame hits zero.
    /// </summary>
    private bool visualInterpolationFinished= false;

    /// <summary>
    /// Interpolation steps left. mUpdate decrements it on every call, so it goes negative after
    /// zero until Set_Dirty resets it to MaxVisualFrame.
    /// </summary>
    public int visualFrame = 1;
    public int colFrame = 1;
    [System.NonSerialized]
    public float normalsRecalculateTimeLeft = 1f;
    [NonSerialized]
    public int MaxVisualFrame = 10;
    [NonSerialized]
    public int MaxColFrame = 10;

    [NonSerialized]
    public float NormalsRecalculateTime =10f;

    [System.NonSerialized]
    public DeformableMeshZone mParent;
    /// <summary>
    /// Created empty by Initialize; mUpdate lowers neighbours' visualFrame to this tile's count.
    /// </summary>
    [System.NonSerialized]
    public List<MeshController> mNeighbors;
    private GameObject highResTile;
    private GameObject lowResTile;
    public Mesh HighResMesh
    {
        get
        {
            return highResMesh;
        }
        set
        {
            highResMesh=value;
        }
    }
    

    public Mesh LowResMesh
    {
        get
        {
            return lowResMesh;
        }
    }
    public MeshFilter HighResMeshFilter
    {
        get
        {
            return highResMeshFilter;
        }
    }
    public MeshFilter LowResMeshFilter
    {
        get
        {
            return lowResMeshFilter;
        }
    }

    private MeshFilter highResMeshFilter;
    private MeshFilter lowResMeshFilter;

    private Mesh highResMesh;
    private Mesh lowResMesh;
    /// <summary>
    /// Collision-only mesh: it shares the high-res vertex array but uses the coarser triangles_col.
    /// </summary>
    private Mesh lowResMeshCol;

    private MeshCollider coll;
    [System.NonSerialized]
    public float col_factor;
    [System.NonSerialized]


    public float totalSandManipulated;

    /// <summary>
    /// Alpha holds the largest paint value seen per vertex and only ever rises; auxVertexModColor
    /// holds the colors built once in Create_Mesh.
    /// </summary>
    private Color[] VertexModColor;
    private Color[] auxVertexModColor;
    private Vector2[] uv;
    private Vector2[] uv2;
    private int[] triangles;
    private int[] triangles_col;
    private Vector4[] tangents;
    private Material _graphicMaterial;
    public Material GraphicMaterial
    {
        get { return _graphicMaterial; }
        set
        {
            // Both filters are created in Initialize, so this setter can be used only after it.
            highResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
            lowResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
            _graphicMaterial = value;
        }
    }
    private PhysicMaterial _physicMaterial;
    public PhysicMaterial PhysicMaterial
    {
        get { return _physicMaterial; }
        set
        {

            // Create_Mesh copies _physicMaterial into the new collider, so a value set before
            // Initialize still takes effect.
            if (GetComponent<Collider>() != null) GetComponent<Collider>().sharedMaterial = value;
            _physicMaterial = value;
        }
    }

    /// <summary>
    /// Index is the flat vertex index row * Num_X + column.
    /// </summary>
    public Vector4 Get_Tangent(long a)
    {
        return tangents[a];
    }
    public Vector4 Get_Normal(long a)
    {
        return normals[a];
    }

    public MeshFilter getHighResMeshFilter()
    {
        return highResMeshFilter;
    }

    public void Initialize(ref float[,] vertexArray, 
        ref VextexModification[,] vertexModified,
        int ini_x,int ini_y,
        DeformableMeshZone deformableMeshZone)
    {
        //----------Create highres child gameobject ----------------------
        highResTile = new GameObject();
        highResTile.transform.parent = transform;
        highResTile.transform.localPosition = new Vector3(0, 0, 0);
        highResTile.AddComponent<MeshRenderer>();
        highResMeshFilter = highResTile.AddComponent<MeshFilter>();
        // Reading MeshFilter.mesh makes Unity create a mesh instance owned by this filter, which
        // is then kept as highResMesh.
        highResMeshFilter.mesh.name = "SandDynamicMesh";
        highResMesh = highResMeshFilter.mesh;

        //-------- Create lowres child gameObject-------
        lowResTile = new GameObject();
        lowResTile.transform.parent = transform;
        lowResTile.transform.localPosition = new Vector3(0, 0, 0);
        lowResTile.AddComponent<MeshRenderer>();
        lowResMeshFilter = lowResTile.AddComponent<MeshFilter>();
        lowResMesh = lowResMeshFilter.mesh;
        lowResMeshCol = new Mesh();
        // Only the high-res child is visible at first; the low-res mesh is still rebuilt every
        // interpolation frame.
        lowResTile.SetActive(false);
        highResTile.name = name + "_highRes";
        lowResTile.name = name + "_lowRes";


        // ColliderFactor sets the cell size of the collision mesh as a fraction of the tile (see
        // Create_Mesh).
        col_factor = deformableMeshZone.ColliderFactor;


        mParent = deformableMeshZone;
      
        mNeighbors = new List<MeshController>();


        // Computed from Num_X alone and then squared, so it matches the real triangle count only
        // when Num_Y equals Num_X.
        Num_Tri = Num_X - 1;

        Num_Tri *= Num_Tri;

        Num_Tri *= 2;

        highResMesh.Clear();
        gameObject.tag = "TileMesh";
        gameObject.layer = LayerMask.NameToLayer("P_SandTerrain");
        ini_X = ini_x;
        ini_Y = ini_y;

        // Alpha starts at 0, so any positive paint value is taken on the first mUpdate.
        VertexModColor = new Color[Num_X *  Num_Y];

        // Create_Mesh reads mParent and col_factor, so both assignments above must come before
        // this call.
        Create_Mesh(ref vertexArray, ref vertexModified);

        highResMesh.MarkDynamic();
    }

    /// <summary>
    /// Releases the arrays, the three meshes, the collider and both child objects; the controller
    /// cannot be updated again afterwards.
    /// </summary>
    public void Dispose()
    {
        //-----------------Deallocate------------------
        //----First neighborns----
        mNeighbors.Clear();
        mNeighbors = null;
        vertices = null;
        auxVertexModColor = null;
        uv = null;
        uv2 = null;
        tangents = null;
        normals = null;
        Seamsvertices = null;
        triangles = null;
        triangles_col = null;


        highResMesh.Clear();
        highResMesh.triangles = null;
        highResMesh.normals = null;
        DestroyImmediate(highResMesh);
        highResMesh = null;


        lowResMesh.Clear();
        lowResMesh.triangles = null;
        lowResMesh.normals = null;
        DestroyImmediate(lowResMesh);
        lowResMesh = null;



        lowResMeshCol.Clear();
        lowResMeshCol.triangles = null;
        lowResMeshCol.normals = null;
        DestroyImmediate(lowResMeshCol);
        lowResMeshCol = null;


        // The collider is destroyed before the filters and the child objects that own the rendered
        // meshes.
        DestroyImmediate(coll);
        DestroyImmediate(highResMeshFilter);
        DestroyImmediate(lowResMeshFilter);
        highResMeshFilter = null;
        lowResMeshFilter = null;

        DestroyImmediate(lowResTile);
        DestroyImmediate(highResTile);

    }

    /// <summary>
    /// Per-frame step. While visualFrame &gt;= 1 it interpolates heights and rebuilds the low-res
    /// mesh. On the frame it reaches 0 it finalizes the colors and bounds. When colFrame is 0 it
    /// refreshes the collider, and on a timer it rebuilds normals and tangents.
    /// </summary>
    public void mUpdate(ref float[,] VertexArray,ref VextexModification[,] VertexModified)
    {

        visualInterpolationFinished = true; 
        if (visualFrame >= 1)
        {
            for (int i = 0; i < mNeighbors.Count; i++)
            {
                // Neighbours with more steps left are lowered to this tile's count, so shared
                // edges arrive together. For example, this tile at 3 and a neighbour at 7 makes
                // the neighbour 3; a neighbour at 2 is left unchanged.
                if (visualFrame <= mNeighbors[i].visualFrame)
                {
                    visualFrame = mNeighbors[i].visualFrame = visualFrame;
                }
            }
            vertices = highResMesh.vertices;
            for (int i = 0; i < Num_Y; i++)
            {
                for (int j = 0; j < Num_X; j++)
                {
                    //Coge la altura actual del vertice
                    // y la altura destino
                    // y calcula el slope 
                    float slope = (vertices[i * Num_X + j].y - VertexArray[ini_X + i, ini_Y + j]) / visualFrame;
                    // The step is the remaining height difference divided by the steps left, so
                    // the vertex lands on its target exactly when visualFrame is 1. Any nonzero
                    // step marks the interpolation as unfinished.
                    if (slope!=0)
                        visualInterpolationFinished = false;

                    vertices[i * Num_X + j].x = j * Length_X;
                    // For example, current 1.0 and target 0.4: with 3 steps left the step is 0.2
                    // giving 0.8, then 0.2 giving 0.6, then 0.2 giving 0.4.
                    vertices[i * Num_X + j].y = vertices[i * Num_X + j].y - slope;
                    vertices[i * Num_X + j].z = i * Width_Y;

                    // Signed sum of steps: positive when the surface is lowered and negative when
                    // it is raised.
                    totalSandManipulated += slope;

                    // Color is copied only when the paint value exceeds the stored alpha; rgb is
                    // forced to black.
                    if (mParent.m_paint)
                        if (VertexModified[ini_X + i, ini_Y + j].actualValue > VertexModColor[i * Num_X + j].a)
                        {
                            VertexModColor[i * Num_X + j].r = 0;
                            VertexModColor[i * Num_X + j].g = 0;
                            VertexModColor[i * Num_X + j].b = 0;
                            VertexModColor[i * Num_X + j].a = VertexModified[ini_X + i, ini_Y + j].actualValue;
                        }

                    //Set the seam vertices for normal recalculation

                    if (i == 0)
                        Seamsvertices[j] = vertices[j];
                    else if (i == Num_Y - 1)
                        Seamsvertices[j + 2 * (Num_Y - 2) + Num_X] = vertices[i * Num_X + j];
                    else
                    {
                        // Seamsvertices holds the first row, then two entries per interior row
                        // (left at an even offset, right at +1, since j / (Num_X - 1) is 0 or 1),
                        // then the last row. For example, Num_X = 5 with i = 2, j = 4 gives 5 + 2
                        // + 1 = 8.
                        if (j == 0 || j == Num_X - 1)
                            Seamsvertices[Num_X + 2 * (i - 1) + j / (Num_X - 1)] = vertices[i * Num_X + j];
                    }
                }
            }

            highResMesh.vertices = vertices;






            highResMesh.colors = VertexModColor;

            // Puts the visible tile on layer 0.
            highResTile.layer = 0;

            UpdateLowMesh();

        }


        // Reached on exactly one call after a positive countdown. The vertices array still holds
        // the final interpolated heights, and paint alpha is blended by ColorModFactor instead of
        // copied.
        if (visualFrame == 0)
        {




            for (int i = 0; i < Num_Y; i++)
            {
                for (int j = 0; j < Num_X; j++)
                {

                    if (mParent.m_paint)
                        if (VertexModified[ini_X + i, ini_Y + j].actualValue > VertexModColor[i * Num_X + j].a)
                        {
                            VertexModColor[i * Num_X + j].r = 0;
                            VertexModColor[i * Num_X + j].g = 0;
                            VertexModColor[i * Num_X + j].b = 0;
                            VertexModColor[i * Num_X + j].a = Mathf.Lerp(VertexModified[ini_X + i, ini_Y + j].prevValue, VertexModified[ini_X + i, ini_Y + j].actualValue, ColorModFactor);

                        }
                }
            }

            highResMesh.vertices = vertices;
            highResMesh.colors = VertexModColor;

            highResMesh.RecalculateBounds();

            // The first settling frame enables and builds the collider from the real heights.
            if (meshReady == false)
            {
                meshReady = true;
                //** forzando la primera actualizacion del mallado para 
                //  tenerlo visto por la camara cunaod arrnque el juego

                 UpdateCollider();

            }
        }

        if (colFrame == 0)
        {
            // If vertices are still moving, colFrame is raised to 1 so the decrement below brings
            // it back to 0, and the check repeats on the next call.
            if (visualInterpolationFinished == true  ) UpdateCollider();
             else colFrame++;
        }

        if (normalsRecalculateTimeLeft <= 0f)
        {
            // Unity's normals are computed first; recalculateNormalsUpdate then assigns its own
            // array to highResMesh, so those replace Unity's for the high-res mesh.
            highResMesh.RecalculateNormals();
            lowResMesh.RecalculateNormals();
            recalculateNormalsUpdate();
            recalculateTangentsUpdate();
            normalsRecalculateTimeLeft = NormalsRecalculateTime;
        }

        visualFrame--;
        colFrame--;
        normalsRecalculateTimeLeft -= Time.deltaTime;
    }

    /// <summary>
    /// Acts only when the flag changes; either way it restarts both countdowns so the next mUpdate
    /// calls interpolate and then refresh the collider.
    /// </summary>
    public void Set_Dirty(bool _dirty)
    {
        if (dirty != _dirty)
        {
            dirty = _dirty;
            if (dirty)
            {
                if (highResMesh)
                highResMesh.RecalculateBounds();
            }
            visualFrame = MaxVisualFrame;
            colFrame = MaxColFrame;
        }
    }

    public void CrumbleMesh(List<Vector3> smoothPoints, float crumbleFactor)
    {
        int[] index = new int[smoothPoints.Count];
        for (int i = 0; i < index.Length; i++)
        {
            // The flat index is round(x / Length_X) * Num_X + round(z / Width_Y); for example,
            // spacing 0.5, Num_X 33 and point (1.0, y, 2.0) give 2 * 33 + 4 = 70.
            index[i] = Mathf.RoundToInt(smoothPoints[i].x / Length_X) * Num_X + Mathf.RoundToInt(smoothPoints[i].z / Width_Y);
        }
        mParent.SetAuxValuesForSmooth(Mesh_ID, index, crumbleFactor);
        index = null;
    }
    /// <summary>
    /// Same index formula as CrumbleMesh; returns whatever mParent.SetPoint returns.
    /// </summary>
    public float SetPointInMesh(Vector3 relativePoint, float value_of_digg, bool smooth = false)
    {

        return mParent.SetPoint(Mesh_ID, Mathf.RoundToInt(relativePoint.x / Length_X) * Num_X + Mathf.RoundToInt(relativePoint.z / Width_Y), value_of_digg, smooth);
    }

    public void AddOrRemovePointInMesh(Vector3 relativePoint, float value_of_digg, bool smooth = false)
    {
        mParent.AddOrRemoveInPoint(Mesh_ID, Mathf.RoundToInt(relativePoint.x / Length_X) * Num_X + Mathf.RoundToInt(relativePoint.z / Width_Y), value_of_digg, smooth);

    }



    /// <summary>
    /// Overwrites only the y of each vertex from a flat height array; a length mismatch returns
    /// with nothing changed. The custom normal and tangent routines read the vertices field, not
    /// mvertices. Colors are reset to the ones built in Create_Mesh.
    /// </summary>
    public void UpdateMeshByVertexArray(float[] vertexarray)
    {
        Mesh sharedmesh = highResMeshFilter.sharedMesh;
        sharedmesh.MarkDynamic();
        Vector3[] mvertices = sharedmesh.vertices;
        if (vertexarray.Length != mvertices.Length) return;
        for (int i = 0; i < vertexarray.Length; i++)
        {
            mvertices[i].y = vertexarray[i];
        }
        sharedmesh.vertices = mvertices;
        sharedmesh.uv = uv;
        sharedmesh.colors = auxVertexModColor;
        highResTile.layer = 0;

        recalculateNormalsUpdate();
        recalculateTangentsUpdate();
        sharedmesh.RecalculateNormals();
        sharedmesh.RecalculateBounds();
        coll.sharedMesh = null;
        Destroy(coll.sharedMesh);
        // The collision mesh takes the high-res vertices, since both use the same vertex layout.
        lowResMeshCol.vertices = highResMesh.vertices;
        coll.sharedMesh = lowResMeshCol;

    }
    /// <summary>
    /// Builds row-major grids where row i runs along z and column j along x. UVs span 0 to 1 (Num_X
    /// = 5, j = 2 gives u = 0.5).
    /// </summary>
    private void Create_Mesh(ref float[,] VertexArray, ref VextexModification[,] VertexModified)
    {
        vertices = new Vector3[Num_X *Num_Y ];
        auxVertexModColor = new Color[Num_X *  Num_Y];
        uv = new Vector2[Num_X * Num_Y];
        uv2 = new Vector2[Num_X * Num_Y];
        tangents = new Vector4[Num_X * Num_Y];
        normals = new Vector3[Num_X * Num_Y];
        // Gives the collision mesh a vertex array of the right length before its triangles are
        // assigned; Unity rejects triangle indices beyond the vertex count.
        lowResMeshCol.vertices = vertices;
        Seamsvertices = new Vector3[4 * Num_X - 4];
        //------------ VERTICES -------------------
        //---Recorre puntos obteniendo vertices y uv
        for (int i = 0; i < Num_Y; i++) // Rows
        {
            for (int j = 0; j < Num_X; j++) // Cols
            {
                vertices[i * Num_X + j] = new Vector3(j * Length_X, VertexArray[ini_X + i, ini_Y + j], i * Width_Y);
                uv2[i * Num_X + j] = new Vector2((float)j / (Num_X - 1), (float)i / (Num_Y - 1));
                uv[i * Num_X + j] = new Vector2((float)j / (1.0f * (Num_X - 1)), (float)i / (1.0f * (Num_Y - 1)));
                if (mParent.m_paint)
                    auxVertexModColor[i * Num_X + j] = new Color(0.0f, 0.0f, 0.0f, VertexModified[ini_X + i, ini_Y + j].actualValue);


                if (i == 0)
                    Seamsvertices[j] = vertices[j];
                else if (i == Num_Y - 1)
                    Seamsvertices[j + 2 * (Num_Y - 2) + Num_X] = vertices[i * Num_X + j];
                else
                {
                    if (j == 0 || j == Num_X - 1)
                        Seamsvertices[Num_X + 2 * (i - 1) + j / (Num_X - 1)] = vertices[i * Num_X + j];
                }
            }
        }

        highResMesh.colors = auxVertexModColor;
        highResMesh.vertices = vertices;
        highResMesh.uv = uv;

         // Six indices per cell. With Num_X = Num_Y = 3 there are four cells and 24 ints; cell
         // (0,0) gives triangles (0,3,1) and (3,4,1).
         triangles = new int[((Num_X - 1) * (Num_Y - 1)) * 6];
        int t = 0;
        for (int i = 0; i < Num_Y - 1; i++) // Rows
        {
            for (int j = 0; j < Num_X - 1; j++) // Cols
            {
                triangles[t++] = (i * Num_X + j); // Top right
                triangles[t++] = ((i + 1) * Num_X + j);
                triangles[t++] = (i * Num_X + j + 1);

                triangles[t++] = ((i + 1) * Num_X + j); // Top right
                triangles[t++] = ((i + 1) * Num_X + j + 1);
                triangles[t++] = (i * Num_X + j + 1);
            }
        }
        int t_col = 0;
        double row = 0;
        double col = 0;
        // Walks the tile in normalized 0..1 steps of col_factor, mapping each fraction to a grid
        // vertex by truncating fraction * (count - 1).
        double colcount = col_factor; // porcion que tendra el material de colliders
        double NumXend = Num_X - 1;
        double NumYend = Num_Y - 1;
        // The array holds (int)(1 / col_factor + 1)^2 quads. For col_factor 0.25 that is 25 quads
        // (150 ints), but the loops visit fractions 0, 0.25, 0.5 and 0.75 only, filling 96; the
        // rest stay 0, which forms zero-area triangles on vertex 0.
        float Xend_Yend = (int)(1 / col_factor + 1) * (int)(1 / col_factor + 1) * 6;
        triangles_col = new int[(int)Xend_Yend];

        while (row < 1)
        {
            col = 0;

            while (col < 1 && t_col < triangles_col.Length)
            {

                double nextRow = Math.Min(row + colcount, 1);
                double nextCol = Math.Min(col + colcount, 1);
                // With Num_X = Num_Y = 33, row 0.25 and col 0.25 map to (int)(32 * 0.25) * 33 + 8
                // = 272.
                triangles_col[t_col++] = (int)(((int)(NumYend * (row))) * Num_X + NumXend * col); // Top right
                triangles_col[t_col++] = (int)(((int)(NumYend * (nextRow))) * Num_X + NumXend * col);
                triangles_col[t_col++] = (int)(((int)(NumYend * (row))) * Num_X + NumXend * (nextCol));

                triangles_col[t_col++] = (int)(((int)(NumYend * (nextRow))) * Num_X + NumXend * col); // Top right
                triangles_col[t_col++] = (int)(((int)(NumYend * (nextRow))) * Num_X + NumXend * (nextCol));
                triangles_col[t_col++] = (int)(((int)(NumYend * (row))) * Num_X + NumXend * (nextCol));
                col += colcount;
            }
            row += colcount;
        }
        highResMesh.triangles = triangles;
        lowResMeshCol.triangles = triangles_col;
        //-------- Calculo de normales ---Normales perpendiculares al plano
        for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up;
        //----- Calculo de normales------------
        highResMesh.normals = normals;
        //--------------------
        //--------Calculo de tanges en x--------
        recalculateTangentsUpdate();
        //------------------
        //---- En lugar de ponerle collider a cada chunk que forma el terreno
        // y alimentarle losvertices, le podemos añadir un meshCollider y asignarle malla.
        //-------
        // en mayores deformaciones del terreno deberemos usar meshcolliders para ahorrarnos problemas

        coll = gameObject.AddComponent<MeshCollider>();
        // Clearing before assigning makes the collider build its shape from lowResMeshCol as it is
        // now.
        coll.sharedMesh = null;
        coll.sharedMesh = lowResMeshCol;
        coll.sharedMesh.RecalculateBounds();
        coll.sharedMaterial = _physicMaterial;


        
    }



    /// <summary>
    /// Reassigns the collision mesh with the current high-res heights; setting sharedMesh to null
    /// first makes Unity rebuild the collider from the same Mesh object. It also clears dirty.
    /// </summary>
    private void UpdateCollider()
    {

        if (coll != null && meshReady)
        {

            coll.sharedMesh = null;
            Destroy(coll.sharedMesh);
            lowResMeshCol.vertices = vertices;
            coll.sharedMesh = lowResMeshCol;

            dirty = false;

        }
       
    }

    /// <summary>
    /// Tangent is the forward difference to the next column, and the last column uses the backward
    /// difference. When Num_X is 2 the last column keeps a zero tangent, because i - 1 &gt; 0
    /// fails. w is always 1.
    /// </summary>
    private void recalculateTangentsUpdate()
    {

        for (int i = 0; i < Num_X ; i++)
        {

            for (int j = 0; j < Num_Y ; j++)
            {

                Vector3 tangent = Vector3.zero;
                if (i < Num_X - 1)
                {
                    tangent = vertices[j * Num_X + i + 1] - vertices[j * Num_X + i];



                }
                else if (i - 1 > 0)
                {
                    tangent = vertices[j * Num_X + i] - vertices[j * Num_X + i - 1];

                }

                tangents[j * Num_X + i] = new Vector4(tangent.x, tangent.y, tangent.z, 1);
            }

        }









        highResMesh.tangents = tangents;




    }
    /// <summary>
    /// Normal = Cross(h, v), with v along x and h along z, both as unnormalized differences. A flat
    /// grid gives Cross((0,0,W),(L,0,0)) = (0, W*L, 0). Vertices with neither branch keep
    /// Cross(left, forward) = up.
    /// </summary>
    private void recalculateNormalsUpdate()
    {

        for (int i = 0; i < Num_X ; i++)
        {

            for (int j = 0; j < Num_Y ; j++)
            {

                Vector3 normal = Vector3.zero;
                Vector3 v = Vector3.forward;
                Vector3 h = Vector3.left;
                if (i < Num_X - 1)
                {
                    v = vertices[j * Num_X + i + 1] - vertices[j * Num_X + i];
                    if (j < Num_Y - 1)
                        h = vertices[(j + 1) * Num_X + i] - vertices[j * Num_X + i];
                    else if (j - 1 > 0)
                        h = vertices[j * Num_X + i] - vertices[(j - 1) * Num_X + i];
                    normal = Vector3.Cross(h, v);

                }
                else if (i - 1 > 0)
                {
                    v = vertices[j * Num_X + i] - vertices[j * Num_X + i - 1];
                    if (j < Num_Y - 1)
                        h = vertices[(j + 1) * Num_X + i - 1] - vertices[j * Num_X + i - 1];
                    else if (j - 1 > 0)
                        h = vertices[j * Num_X + i - 1] - vertices[(j - 1) * Num_X + i - 1];
                    normal = Vector3.Cross(h, v);

                }
                normals[j * Num_X + i] = normal;



            }

        }

        highResMesh.normals = normals;



    }

    /// <summary>
    /// Twice the signed triangle area by the shoelace formula. It returns 1 for counterclockwise or
    /// degenerate and -1 otherwise; (0,0), (1,0), (0,1) gives area 1, so it returns 1.
    /// </summary>
    private int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
    {
        float area = 1f * P1.x * P2.y + P2.x * P0.y + P0.x * P1.y
                   - 1f * P1.x * P0.y - P0.x * P2.y - P2.x * P1.y;
        if (area >= 0) return 1; else return -1;
    }
    private void UpdateLowMesh()
    {

         CreateLowPolyMesh();

    }
    /// <summary>
    /// Samples every fifth vertex into a numVertices by numVertices grid, using Num_X for both
    /// axes. Num_X = 33 gives 32 / 5 + 1 = 7 with remainder h = 2, so 8; a nonzero remainder adds
    /// one more row and column so the far edge is still sampled.
    /// </summary>
    private void CreateLowPolyMesh()
    {
        // Convertir mesh rugoso en uno liso
        int stride = 5;
        int h = 0;
        int chunkSize = Num_X;
        int numVertices = (Num_X - 1) / stride + 1;

        if ((h = (Num_X - 1) % stride) > 0)
        {
            numVertices++;
        }

        int totalSize = numVertices * numVertices;
        Vector3[] lowPolyVertices = new Vector3[totalSize];
        Vector4[] tangents = new Vector4[totalSize];
        Vector2[] uvsData = new Vector2[totalSize];
        Color[] colorData = new Color[totalSize];

        // Create lowpoli vertices
        //mientras no lleguemos a un vertice que no exista en la poligonización final del plano
        for (int j = 0; j < numVertices; j++)
        {
            for (int i = 0; i < numVertices; i++)
            {

                if (h > 0)
                {
                    int inicio_x = 0;
                    int inicio_y = 0;
                    int nuevo_j = j;
                    int nuevo_i = i;
                    if (j == numVertices - 1)
                    {
                        inicio_x = h;
                        nuevo_j = j - 1;
                    }

                    if (i == numVertices - 1)
                    {
                        inicio_y = h;
                        nuevo_i = i - 1;
                    }
                    // On the last row or column the index steps back one stride and adds h. With
                    // Num_X = 33, row 7 maps to grid row 6 * 5 + 2 = 32, the tile edge.
                    int index = nuevo_j * chunkSize * stride + nuevo_i * stride + inicio_y + inicio_x * chunkSize;
                    lowPolyVertices[j * numVertices + i] = vertices[index];

                    colorData[j * numVertices + i] = highResMesh.colors[index];
                }
                else
                {
                    lowPolyVertices[j * numVertices + i] = vertices[j * chunkSize * stride + i * stride];
                    colorData[j * numVertices + i] = highResMesh.colors[j * chunkSize * stride + i * stride];
                }
                // UVs run from 0 to (n - 1) / n, so for n = 8 the range is 0 to 0.875, with the
                // row index in u.
                uvsData[j * numVertices + i] = new Vector2(1.0f * j / numVertices, 1.0f * i / numVertices);
            }
        }

        lowResMesh.MarkDynamic();
        lowResMesh.vertices = lowPolyVertices;

        // Create lowpoli triangles
        //Rellenamos de dentro hacia afuera

        int totalTriangles = totalSize * 2 * 3;
        // Sized for six indices per sample. Only cells with both a right and a lower neighbour are
        // filled (49 of 64 for n = 8), so the other entries stay 0.
        int[] lowPolytriangles = new int[totalTriangles];

        int triangle_0;
        int triangle_1;
        int triangle_2;

        // Stopping numVertices early skips the last row, and the modulo test skips the last
        // column, whose i + 1 would wrap to the next row.
        for (int i = 0; i < totalSize - numVertices; i++)
        {

            if ((i + 1) % numVertices != 0)
            {

                //low triangle
                triangle_0 = i;
                triangle_2 = i + 1;
                triangle_1 = i + numVertices;
                lowPolytriangles[i * 6 + 0] = triangle_0;
                lowPolytriangles[i * 6 + 1] = triangle_1;
                lowPolytriangles[i * 6 + 2] = triangle_2;
                //highTriangle
                triangle_0 = i + 1;
                triangle_2 = i + numVertices + 1;
                triangle_1 = i + numVertices;
                lowPolytriangles[i * 6 + 3] = triangle_0;
                lowPolytriangles[i * 6 + 4] = triangle_1;
                lowPolytriangles[i * 6 + 5] = triangle_2;
            }

        }

        lowResMesh.triangles = lowPolytriangles;
        //------------------------
        // Create lowres normals
        lowResMesh.RecalculateNormals();
        //-----------------------------
        //-----------------Create lowREs TAngent----------------
        for (int i = 0; i < numVertices; i++)
        {

            for (int j = 0; j < numVertices; j++)
            {
                Vector3 tangent = Vector3.zero;

                // Same forward/backward difference scheme as recalculateTangentsUpdate, written
                // into a local array separate from the tangents field.
                if (i < numVertices - 1)
                {
                    tangent = lowPolyVertices[j * numVertices + i + 1] - lowPolyVertices[j * numVertices + i];

                }
                else if (i - 1 > 0)
                {
                    tangent = lowPolyVertices[j * numVertices + i] - lowPolyVertices[j * numVertices + i - 1];

                }
                tangents[j * numVertices + i] = new Vector4(tangent.x, tangent.y, tangent.z, 1);
            }

        }

        lowResMesh.tangents = tangents;
        //COLOR AND UV

        //------------------------------
        lowResMesh.uv = uvsData;
        lowResMesh.colors = colorData;
    }
}
