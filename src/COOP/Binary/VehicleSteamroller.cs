/*
 * Flattens terrain under the main vehicle. In Start it parents its pivot under the vehicle's
 * transform. Each frame in which the wheels push hard enough, it hands the mesh vertices inside
 * its box collider and above _floorRef to MeshController.CrumbleMesh with steamrollFactor. Terrain
 * meshes touched by the trigger are tracked in _meshLifeCounter, refreshed by OnTriggerStay and
 * expired by PurgeMeshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

public class VehicleSteamroller : MonoBehaviour
{

    [Inject]
    protected IVehicleService vehicleService;

    [SerializeField]
    private float steamrollFactor;

    [SerializeField]
    private Transform _floorRef;

    [SerializeField]
    private Transform pivot;

    private Dictionary<MeshController, int> _meshLifeCounter = new Dictionary<MeshController, int>();

    private const int MESH_MAX_LIFE_IN_FRAMES = 3;

    MeshController mesh;

    private string terrainTag = "TileMesh";

    /// <summary>
    /// Rango entre el manipulador y los vertices que se pueden modificar: area negativa de corte.
    /// </summary>
    protected float radius;

    /// <summary>
    /// D_x.
    /// </summary>
    protected float d_x, d_y;

    /// <summary>
    /// Distancia whatever.
    /// </summary>
    float distance;

    MeshFilter auxMeshFilter;
    Mesh auxMesh;
    int lenght;


    void Start()
    {
        // Squared distance threshold: 1.5 times the squared distance to the top corner of the
        // collider bounds, compared with sqrMagnitude in Crumble.
        radius = (GetComponent<Collider>().bounds.max - transform.position).sqrMagnitude * 1.5f;
        d_x = GetComponent<BoxCollider>().size.x / 2;
        d_y = GetComponent<BoxCollider>().size.z / 2;
        vehicleService.OnCompletedSpawn += OnRespawn;

        var truckTransform = vehicleService.MainVehicle.Dynamics.VehicleBase.cachedTransform;

        // Without a pivot, this object itself is attached to the truck with zero local position
        // and rotation.
        if (pivot == null)
            pivot = transform;

        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(truckTransform, pivot);

    }

    void Update()
    {
        if (AreWheelsMoving())
            Crumble();
        // Ages are counted per rendered frame, while OnTriggerStay resets them per physics step.
        // At high frame rates a mesh can expire between physics steps and come back through
        // OnTriggerStay.
        PurgeMeshes();
    }

    private void OnTriggerEnter(Collider col)
    {
        mesh = col.GetComponent<MeshController>();
        if (mesh == null)
            return;
        if (!_meshLifeCounter.ContainsKey(mesh))
        {
            _meshLifeCounter[mesh] = 0;
        }
        else
        {
            OnTriggerStay(col);
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.tag.Equals(terrainTag))
        {
            mesh = col.GetComponent<MeshController>();
            if (mesh == null)
                return;
            if (_meshLifeCounter.ContainsKey(mesh))
                _meshLifeCounter[mesh] = 0;
            else
                OnTriggerEnter(col);
        }
    }


    private void OnTriggerExit(Collider col)
    {
        mesh = col.GetComponent<MeshController>();
        if (mesh == null)
            return;
        _meshLifeCounter.Remove(mesh);
    }

    protected void OnRespawn()
    {
        _meshLifeCounter.Clear();
    }
    Vector3[] vertices;
    /// <summary>
    /// Reused buffer of local vertex positions for one mesh, cleared after each CrumbleMesh call.
    /// </summary>
    List<Vector3> vertexesToCrumble = new List<Vector3>();

    [NonSerialized]
    protected Vector3 position;

    protected Vector3 m_tPos;

    protected Vector3 m_tPos2;
     
    Vector3 pos;

    /// <summary>
    /// Manipulador del terreno.
    /// </summary>
    protected void Crumble()
    {
        position = transform.position;
        if (_meshLifeCounter.Count > 0)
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
                    m_tPos = vertices[i] + pos;
                    var outOfBoudingBox = false;
                    // Vertices above the box are tested at the box's own height, so terrain rising
                    // through its top still counts.
                    if (m_tPos.y > position.y)
                        m_tPos2.Set(m_tPos.x, position.y, m_tPos.z);
                    else
                        m_tPos2 = m_tPos;
                    // Only vertices still above _floorRef are collected. They are stored in
                    // mesh-local coordinates, because vertices[i] is added rather than the world
                    // position.
                    if ((m_tPos - position).sqrMagnitude < radius && WorldOperators.Contains(m_tPos2, out distance, transform, d_x, d_y) && m_tPos2.y > _floorRef.position.y)
                        vertexesToCrumble.Add(vertices[i]);
                }

                // Called for every tracked mesh, even when its list is empty.
                mesh.CrumbleMesh(vertexesToCrumble, steamrollFactor);
                vertexesToCrumble.Clear();       
            }

        }
    }

    private bool AreWheelsMoving()
    {
        float accumWheelLongForces = 0;
        foreach (var wheelState in vehicleService.MainVehicle.Dynamics.Wheels.WheelStates()){
            accumWheelLongForces += wheelState.tireForce.y;
        }
        // The y components of the tire forces are averaged before taking the absolute value, so
        // opposing forces cancel. Forces of 3000, 3000, 1000 and 1000 average 2000, which is not
        // above the threshold and crumbles nothing.
        var average = Math.Abs(accumWheelLongForces / vehicleService.MainVehicle.Dynamics.Wheels.WheelStates().Length);

        return (average > 2000);
    }


    protected void PurgeMeshes()
    {
        List<MeshController> keys = _meshLifeCounter.Keys.ToList();
        foreach (MeshController key in keys)
            _meshLifeCounter[key]++;
        var garbage = _meshLifeCounter.Where(x => x.Value > MESH_MAX_LIFE_IN_FRAMES).ToArray();
        foreach (KeyValuePair<MeshController, int> item in garbage)
            _meshLifeCounter.Remove(item.Key);
    }

}
