/*
 * Raises and lowers terrain vertices inside the manipulator's box collider and turns the height
 * moved into cargo for the parent SandContainer. Trigger callbacks keep _meshLifeCounter, a set of
 * touched terrain meshes that expire unless OnTriggerStay refreshes them, and IsInSand follows
 * whether that set is empty. In HOLD, THROW and PUSH, each FixedUpdate picks a per-step amount
 * from the state and runs Manipulate over every vertex of the tracked meshes. HOLD and THROW pass
 * the signed result to SandContainer.AddCargo. In other states an open pusher only measures its
 * fill level, exposed through ManipulatorFillRatio.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

/// <summary>
/// Gestiona la modificación de los vértices necesaria para crear una zona de remodelado neceaaria para terraplenar.
/// </summary>
public class SandManipulator : MonoBehaviour
{
    [Tooltip("Afecta tanto a la altura que se añade o sustrae a los vertices como a la cantidad de arena que se recoje en cada iteración del manipulator.")]
    public float m_SandModifier = 10;
    [Tooltip("Especifico de los manipulatores de tipo DIGGER. Es el SandModifier que se aplica cuando el manipulador está empujando arena en vez de absorverla.")]
    public float m_SandPushModifier = 0.001f;

    [Tooltip("Al tocar este valor se aumenta o disminiuye la cantidad de arena que el manipulator va a devolver al subir o bajar vértices. No afecta a la modificación de los vértices")]
    public float m_loadModifier = 100;

    [Tooltip("Si está desactivado el manipulador hará operaciones con la arena pero NO modificará la altura de los vértices.")]
    public bool manipulateMeshes = true;

    [Tooltip("Es un trigger que se setea en una capa determinada cuando el manipulador que lo tiene seteado está tocando la arena. Se utiliza para bloquear el desmoronamiento en la zona que cubre el trigger mientras está trabajando con la arena.")]
    public GameObject _holder;

    [Tooltip("La capa que detectan los vértices para bloquear el desmoronamiento")]
    public string _holderLayer;

    [Tooltip("Marca el límite de altura al que un manipulator puede mover los vértices. En los de tipo THROW marca una altura máxima y en los de DIGG una mínima.")]
    public Transform _floorRef;

  

    [NonSerialized]
    public bool isPusher = false;

    private bool _inSand;

    public TContainerState _containerState = TContainerState.HOLD;

    /// <summary>
    /// Height each touched vertex moves per FixedUpdate. FixedUpdate resets it from m_SandModifier,
    /// from its pusher variant, or from m_SandPushModifier times SpeedBasedMod, depending on the
    /// state.
    /// </summary>
    private float AmmountPerSec;

    private bool isInDumperZone;

    [NonSerialized]
    public bool closedPusher;

    [NonSerialized]
    public bool hasPushedMeshes;

    /// <summary>
    /// Divisor that turns an average vertex height into manipulatorFillLevelRatio; it is set once
    /// in Start.
    /// </summary>
    private float _shovelHeight;

    [NonSerialized]
    public float SpeedBasedMod = 0;

    [NonSerialized]
    public float pushManipulatorFillLevelModifier;

    private SandContainer _sandContainer;

    /// <summary>
    /// A mesh is dropped once its counter passes this value, that is after four active FixedUpdate
    /// steps with no OnTriggerStay refresh.
    /// </summary>
    private const int MESH_MAX_LIFE_IN_FRAMES = 3;

    private MeshRenderer _debugMeshR;

    [Inject]
    private VehicleDynamics.IVehicleService vehicleService;

    protected Vector3[] vertices;

    protected int lenght;

    MeshFilter auxMeshFilter;

    Mesh auxMesh;

    /// <summary>
    /// Squared distance threshold, compared against sqrMagnitude in the vertex loops.
    /// </summary>
    protected float radius;

    /// <summary>
    /// Half sizes of the BoxCollider on x and z, passed to WorldOperators.Contains.
    /// </summary>
    protected float d_x, d_y;

    private void Start()
    {
        _sandContainer = GetComponentInParent<SandContainer>();

        // The squared distance from the position to the top corner of the collider bounds, scaled
        // by 1.5. For a corner offset of (1, 1, 1) it is 4.5, so vertices within about 2.12 units
        // reach the box test.
        radius = (GetComponent<Collider>().bounds.max - transform.position).sqrMagnitude * 1.5f;

        d_x = GetComponent<BoxCollider>().size.x / 2;
        d_y = GetComponent<BoxCollider>().size.z / 2;

        AmmountPerSec = m_SandModifier;

        vehicleService.OnCompletedSpawn += OnRespawn;

        _debugMeshR = GetComponent<MeshRenderer>();

        // Shovel height from its top reference down to its floor. Pushers overwrite it with the
        // vertical gap between _floorRef and the floor, which needs IsPusher to have run before
        // Start.
        if (_sandContainer._shovelTopRerefence != null)
            _shovelHeight = Vector3.Distance(_sandContainer._shovelTopRerefence.position, _sandContainer.ShovelFloor());

        if (isPusher)
            _shovelHeight = Mathf.Abs(_floorRef.position.y - _sandContainer.ShovelFloor().y);
    }

    private void OnRespawn()
    {
        // Forgets dumper zones and touched meshes from before the respawn, and puts the holder on
        // the blocking layer.
        isInDumperZone = false;
        _meshLifeCounter.Clear();
        if (_holder != null)
            _holder.layer = LayerMask.NameToLayer(_holderLayer);
    }

    //Tag básica de unity, el id del layer de los colliders del terreno que están puestos para hacer de triggers
    private string terrainTag = "TileMesh";

    /// <summary>
    /// Last per-vertex height change from Manipulate; accDigg sums those changes times
    /// m_loadModifier.
    /// </summary>
    private float sandManipulated = 0;
    private float accDigg = 0;


    /// <summary>
    /// Out value of WorldOperators.Contains.
    /// </summary>
    float distance = 0;

    protected void FixedUpdate()
    {


        // Nothing happens while the container is sleeping, including mesh ageing, so tracked
        // meshes keep their counters until it wakes.
        if (!_sandContainer.isSleeping)
        {
            hasPushedMeshes = false;
            //si parado o en modo carga
            if (_containerState == TContainerState.HOLD || _containerState == TContainerState.THROW)
            {
                // Fijando Velocidad de recogida o devolucion.
                if (_containerState == TContainerState.THROW)
                {
                    // A throwing pusher scales its release rate by
                    // pushManipulatorFillLevelModifier, which is set from outside; other
                    // manipulators release m_SandModifier per step.
                    if (isPusher)
                        AmmountPerSec = m_SandModifier * pushManipulatorFillLevelModifier;
                    else
                        AmmountPerSec = m_SandModifier;
                }
                if (_containerState == TContainerState.DIGG)
                {
                    AmmountPerSec = m_SandModifier;
                }
                // Si hay alguna operación con sentido...
                float n = Manipulate();
                if (n != 0)
                    _sandContainer.AddCargo(n);
            }
            else if (_containerState == TContainerState.PUSH)
            {
                // PUSH discards Manipulate's cargo result, so pushing reshapes terrain and updates
                // the fill ratio without loading the container.
                AmmountPerSec = m_SandPushModifier * SpeedBasedMod;
                Manipulate();
            }
            else // si NO OPERA
            {
                if (isPusher && !closedPusher)
                {
                    // Open pushers that are not operating still measure how full they are from the
                    // terrain inside the box, without changing it.
                    float manipulatorFillLevelHeight = VertexAverageInManipulator();


                    // The comparison also turns a NaN ratio, from an average over zero vertices,
                    // into 0. For example, a 0.2 average over a 0.8 shovel height gives 0.25.
                    manipulatorFillLevelRatio = manipulatorFillLevelHeight / _shovelHeight > 0 ? manipulatorFillLevelHeight / _shovelHeight : 0;
                }
                else manipulatorFillLevelRatio = 0;
            }
            // Ages every tracked mesh once per active step; OnTriggerStay resets the counters of
            // meshes still touching.
            PurgeMeshes();
        }
    }

    private void OnDestroy()
    {
        vehicleService.OnCompletedSpawn -= OnRespawn;
    }

    #region TRIGGERS


    private void OnTriggerEnter(Collider col)

    {
        UnloadZoneContainer unloadZoneContainer = col.GetComponent<UnloadZoneContainer>();
        // Entering a rock or sand dumper zone stops all vertex work, since Manipulate and
        // VertexAverageInManipulator skip the mesh loop while isInDumperZone is set.
        if (ObjectUtil.IsNotNull(unloadZoneContainer))
            if (unloadZoneContainer._unloadZone == UnloadZone.RockDumper || unloadZoneContainer._unloadZone == UnloadZone.SandDumper)
                isInDumperZone = true;


        if (col.tag.Equals(terrainTag))
        {
            MeshController mesh = col.GetComponent<MeshController>();
            if (mesh != null)
            {
                // A new mesh starts at age 0 and marks the manipulator as in sand; a mesh already
                // known is only refreshed through OnTriggerStay.
                if (!_meshLifeCounter.ContainsKey(mesh))
                {
                    _meshLifeCounter[mesh] = 0;
                    IsInSand = true;
                }
                else
                {
                    OnTriggerStay(col);
                }
            }
        }
    }


    void OnTriggerStay(Collider col)
    {
        if (col.tag.Equals(terrainTag))
        {
            MeshController mesh = col.GetComponent<MeshController>();
            if (mesh == null)
                return;
            // Resets the age of a known mesh and registers an unknown one through OnTriggerEnter.
            // The two callbacks call each other only on opposite conditions, so they cannot
            // recurse further.
            if (_meshLifeCounter.ContainsKey(mesh))
                _meshLifeCounter[mesh] = 0;
            else
                OnTriggerEnter(col);
        }
    }



    /// <summary>
    /// Maps each touched terrain mesh to the number of active FixedUpdate steps since its trigger
    /// was last reported.
    /// </summary>
    private Dictionary<MeshController, int> _meshLifeCounter = new Dictionary<MeshController, int>();

    private void OnTriggerExit(Collider col)
    {
        UnloadZoneContainer unloadZoneContainer = col.GetComponent<UnloadZoneContainer>();
        if (ObjectUtil.IsNotNull(unloadZoneContainer))
            if (unloadZoneContainer._unloadZone == UnloadZone.RockDumper || unloadZoneContainer._unloadZone == UnloadZone.SandDumper)
                isInDumperZone = false;
     
        // Removes any MeshController collider, whatever its tag.
        MeshController mesh = col.GetComponent<MeshController>();
        if (mesh == null)
            return;
        _meshLifeCounter.Remove(mesh);
    }

    private void PurgeMeshes()
    {
        // Keys are copied first because a Dictionary cannot be changed while its key collection is
        // being enumerated.
        List<MeshController> keys = _meshLifeCounter.Keys.ToList();
        foreach (MeshController key in keys)
            _meshLifeCounter[key]++;
        // Expired entries are removed in a second pass for the same reason; IsInSand then follows
        // whether any mesh remains.
        var garbage = _meshLifeCounter.Where(x => x.Value > MESH_MAX_LIFE_IN_FRAMES).ToArray();
        foreach (KeyValuePair<MeshController, int> item in garbage)
            _meshLifeCounter.Remove(item.Key);
        IsInSand = _meshLifeCounter.Count > 0;

    }

    #endregion TRIGGERS

    #region METODOS

    
    		/// <summary>
    		/// The position.
    		/// </summary>
    		protected Vector3 position;

    		/// <summary>
    		/// The m t position.
    		/// </summary>
    		protected Vector3 m_tPos;
    		
    		/// <summary>
    		/// The m t position2.
    		/// </summary>
    		protected Vector3 m_tPos2;

    /// <summary>
    /// World position of the mesh filter being scanned.
    /// </summary>
    Vector3 pos;

    /// <summary>
    /// Metodo que devuelve la media de la altura de los vertices insertados en el manipulador. Se utiliza para calcular la cantidad de arena que el manipulador esta recogiento.
    /// </summary>
    /// <returns></returns>
    public float VertexAverageInManipulator()
    {
        // Returns the mean height above ShovelFloor of the vertices in the box; vertices under the
        // floor add 0 but still count. With heights 0.4, 0.2, -0.1 and 0.2 the result is 0.8 / 4 =
        // 0.2.
        position = transform.position;
        float accAverage = 0;
        int vertexCount = 0;
        if (_meshLifeCounter.Count > 0 && !isInDumperZone && manipulateMeshes)
        {       
            foreach (MeshController mesh in _meshLifeCounter.Keys)
            {
                auxMeshFilter = mesh.getHighResMeshFilter();   
                auxMesh = auxMeshFilter.mesh;
                vertices = auxMesh.vertices;
                lenght = vertices.Length;
                pos = auxMeshFilter.transform.position;
                for (int i = 0; i < lenght; i++)
                {
                    // Local vertices are moved to world space by adding only the filter's
                    // position, so the mesh object's rotation and scale are not applied.
                    m_tPos = vertices[i] + pos;
                    // A vertex above the manipulator is tested at the manipulator's own height, so
                    // terrain rising through the top of the box still counts as inside.
                    if (m_tPos.y > position.y)
                        m_tPos2.Set( m_tPos.x, position.y, m_tPos.z);
                    else
                        m_tPos2 = m_tPos;
                    if ((m_tPos - position).sqrMagnitude < radius && WorldOperators.Contains(m_tPos2, out distance, transform, d_x, d_y))
                    {
                        vertexCount++;
                        if (m_tPos.y > _sandContainer.ShovelFloor().y)
                            accAverage += m_tPos.y - _sandContainer.ShovelFloor().y;
                    }
                }
            }
        }
        return accAverage / vertexCount;

    }

    /// <summary>
    /// Metodo de manipulación.
    /// </summary>
    /// <returns></returns>
    float Manipulate()
    {
        // Resets the per-call outputs, so a call that reaches no vertex leaves the fill ratio at 0
        // and hasPushedMeshes false.
        sandManipulated = 0;
        accDigg = 0;
        manipulatorFillLevelRatio = 0;
        hasPushedMeshes = false;

        position = transform.position;
        float accAverage = 0.0f;
        int vert1 = 0;
        float accAverage2 = 0;
        float averageheight = 0;

        if (_meshLifeCounter.Count > 0 && !isInDumperZone && manipulateMeshes)
        {
            int verticesGetInsideCoutner = 0;
            foreach (MeshController mesh in _meshLifeCounter.Keys)
            {
                auxMeshFilter = mesh.getHighResMeshFilter();      
                auxMesh = auxMeshFilter.mesh;
                vertices = auxMesh.vertices;
                lenght = vertices.Length;
                pos = auxMeshFilter.transform.position;
                for (int i = 0; i < lenght; i++)
                {
                    m_tPos = vertices[i] + pos;
                    if (m_tPos.y > position.y)
                        m_tPos2.Set( m_tPos.x, position.y, m_tPos.z  );
                    else
                        m_tPos2 = m_tPos;
                    if ((m_tPos - position).sqrMagnitude < radius && WorldOperators.Contains(m_tPos2, out distance, transform, d_x, d_y))
                    {
                        vert1++;
                        m_tPos2.Set( m_tPos2.x, m_tPos2.y - distance,  m_tPos2.z);
                        if (_containerState == TContainerState.THROW)
                        {
                            // THROW raises a vertex by AmmountPerSec but not above _floorRef. With
                            // a rate of 10, a vertex at 2 and the floor at 5, the step becomes 3.
                            accAverage = AmmountPerSec;
                            float newHeight = m_tPos.y + accAverage;
                            if (newHeight > _floorRef.position.y)
                            {
                                accAverage = _floorRef.position.y - m_tPos.y;
                            }
                            // In THROW, accAverage2 sums the height above the shovel floor, which
                            // feeds the fill ratio.
                            if (m_tPos.y > _sandContainer.ShovelFloor().y)
                                accAverage2 += m_tPos.y - _sandContainer.ShovelFloor().y;
                        }
                        // HOLD and PUSH lower a vertex by the rate, but not below _floorRef and
                        // only while IsInSand. With a rate of 10, a vertex at 8 and the floor at
                        // 5, the step is -3 and accAverage2 grows by 3.
                        if ((_containerState == TContainerState.HOLD || _containerState == TContainerState.PUSH)&& IsInSand)
                        {
                            accAverage = -AmmountPerSec;
                            float newHeight = m_tPos.y + accAverage;
                            if (newHeight < _floorRef.position.y)
                            {
                                accAverage = _floorRef.position.y- m_tPos.y;
                            }
                            // A vertex already below the floor would get a positive step; it is
                            // zeroed so these states never raise terrain.
                            if (accAverage > 0)
                                accAverage = 0;
                            accAverage2 += -accAverage;
                        }
                        //si aun puedo bajar
                        if ((GetContainerState() == TContainerState.THROW && m_tPos.y <= _floorRef.position.y) || ((_containerState== TContainerState.HOLD || _containerState == TContainerState.PUSH) && m_tPos.y > _floorRef.position.y))
                        {
                            // Steps of 0.005 or less skip the mesh write but still add to the
                            // cargo total. With m_loadModifier at 100, the -3 step above adds -300
                            // to accDigg.
                            if (Mathf.Abs(accAverage) > 0.005f)
                                mesh.SetPointInMesh(vertices[i], vertices[i].y + accAverage, true);
                            sandManipulated = accAverage;
                            accDigg += sandManipulated * m_loadModifier;
                        }
                    }
                }
            }
 
            if (_sandContainer._shovelTopRerefence!=null)
            {
                // The mean height per vertex divided by the shovel height gives the fill ratio;
                // negative or NaN values become 0.
                float averageHeight = accAverage2 / vert1;
                manipulatorFillLevelRatio = averageHeight / _shovelHeight > 0 ? averageHeight / _shovelHeight : 0;
                // A PUSH that leaves a non-zero ratio sets hasPushedMeshes for other components to
                // read.
                if (!Mathf.Approximately(manipulatorFillLevelRatio, 0) && _containerState == TContainerState.PUSH)
                    hasPushedMeshes = true;
                if (_containerState == TContainerState.DIGG)
                    accDigg *= manipulatorFillLevelRatio;
            }


        }
        else if (_containerState == TContainerState.THROW)
        {
            // With no reachable terrain, or inside a dumper zone, THROW still empties the
            // container at twenty times the load rate. For example, 10 × 100 × 20 = 20000 is
            // removed per step.
            sandManipulated = AmmountPerSec;
            accDigg += sandManipulated * m_loadModifier * 20;

        }
        // Sign flip: lowering terrain gives a negative accDigg and so positive cargo.
        return -accDigg;
    }
    #endregion METODOS

    #region GETTERS & SETTERS

    public void SetContainerState(TContainerState state)
    {
        _containerState = state;
    }

    public TContainerState GetContainerState()
    {
        return _containerState;
    }

    public bool IsInSand
    {
        get { return _inSand; }
        set
        {
            // In sand, the holder trigger moves to _holderLayer, which the tooltip says blocks
            // crumbling; out of sand it takes this object's layer.
            _inSand = value;
            if (_holder != null)
            {
                if (_inSand)
                    _holder.layer = LayerMask.NameToLayer(_holderLayer);
                else
                    _holder.layer = gameObject.layer;
            }
        }
    }

    /// <summary>
    /// Written by Manipulate and by FixedUpdate in idle states; read through ManipulatorFillRatio.
    /// </summary>
    private float manipulatorFillLevelRatio;

    public float ManipulatorFillRatio
    {
        get { return manipulatorFillLevelRatio; }
    }

    public void IsPusher()
    {
        isPusher = true;
    }





    #endregion GETTERS & SETTERS

}
