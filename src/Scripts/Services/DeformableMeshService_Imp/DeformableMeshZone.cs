/*
 * Keeps a square sand heightmap split into a grid of tile meshes, lets machines dig into it or
 * pile onto it, and lets steep slopes crumble. InitZone sizes the height array shared by reference
 * with every MeshController tile, builds and links the tiles, and loads heights from textures. It
 * then smooths the whole zone until it settles, and only after that turns on obstacle raycasts.
 * Edits arrive through AddOrRemoveInPoint or SetPoint: they write the shared height array, can
 * queue the point for crumbling, and mark the touched tile and any tile near that edge as dirty.
 * Unless started as a client, one coroutine rebuilds dirty tiles and runs one crumble step every
 * _meshRefreshRate seconds, and a second coroutine reports the touched tiles every half second;
 * inspector toggles trigger PNG export and ground fitting from Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class DeformableMeshZone : MonoBehaviour
    {
        /// <summary>
        /// Checked in Update: when set, one PNG export is started and the flag is cleared again.
        /// </summary>
        [Tooltip("Salva el mapa de alturas actual en la carpeta HeightMaps")]
        public bool m_save = false;

        /// <summary>
        /// The zone is a square grid of _numOfTiles by _numOfTiles tiles; a tile's index in
        /// _arrayMesh is meshrow * _numOfTiles + meshcol.
        /// </summary>
        [Tooltip("Numero de tiles por lado. La zona estara formada por num_of_tiles^2")]
        [SerializeField]
        private int _numOfTiles = 4; /// numero de tiles por lado, num_of_tiles ^2 = al numero de tiles de la zona

        [Tooltip("Este valor indica cuanto mide cada lado de los tiles cuadrados que forman la zona")]
        [SerializeField]
        private int _tileSideSize = 20; /// el tamaño de la zona esta determinado por este valor

        /// <summary>
        /// The height array holds _numOfTiles * _verticesPerTileSide values per side. Adjacent
        /// tiles share their edge vertex, so tile k starts at zone index k * (_verticesPerTileSide
        /// - 1).
        /// </summary>
        [Range(2, 252)]
        [Tooltip("Numero de vertices por cada lado de los tiles que forman la zona. Viene dado por la limitacion de vertices de Unity")]
        [SerializeField]
        private int _verticesPerTileSide = 20; /// cuantos vértices tiene cada lado del tile

        /// <summary>
        /// Size of the round-robin pool of particle systems that PlayParticles cycles through.
        /// </summary>
        [Tooltip("La cantidad máxima de partículas que pueden aparecer al mismo tiempo en la malla")]
        [SerializeField]
        private int particlesAmount = 10;
        private int currentParticle = 0;

        [Tooltip("Factor de interpolación para el cambio gradual de color de un vértice. A más alto el valor más rápido cambiará de color")]
        [SerializeField]
        private float _colorModFactor = 0.25f;

        [Tooltip("Prefab de partículas que van a aparecer cuando se produce desmoronamiento en la malla deformable")]
        [SerializeField]
        private ParticleSystem sandParticles;
        private ParticleSystem[] particlesArray;

        [Tooltip("Mapa de alturas inicial")]
        [SerializeField]
        private Texture2D _heightMap; /// heightmap de entrada (blanco = max, negro = min)

        /// <summary>
        /// When assigned, LoadHeight fills _limitHeight from it, and SetPoint(int, int, ...) then
        /// rejects heights above the stored limit instead of checking _minHeight.
        /// </summary>
        [Tooltip("Textura que marca los limites del mapa de alturas \"por arriba\"")]
        [SerializeField]
        private Texture2D _limitHeightmap;
        private float[,] _limitHeight; /// heightmap formado desde el _limitHeightMap, contiene la  maxima altura que puede alcanzar la malla

        /// <summary>
        /// Scale from texture grey (0..1) to height for both input textures, and the divisor used
        /// to turn heights back into grey when saving a PNG.
        /// </summary>
        [SerializeField]
        [Tooltip("Altura maxima global, aplicable cuando no hay mapa de alturas maximas activo")]
        private float _maxHeight = 100f;

        /// <summary>
        /// Only checked by SetPoint(int, int, ...) when no limit heightmap was loaded; heights
        /// below it are rejected there.
        /// </summary>
        [Tooltip("Altura minima que puede alcanzar el mapa. Habria que sacarlo a la maquina que excava")]
        [SerializeField]
        private float _minHeight = -10f;

        [Tooltip("Material grafico para el terreno")]
        [SerializeField]
        private Material _graphicMaterial = null;

        [Tooltip("Material fisico para el terreno")]
        [SerializeField]
        private PhysicMaterial _physicMaterial = null;

        [Tooltip("el prefab que da forma a las baldosas que forman la malla")]
        [SerializeField]
        private GameObject _tilePrefab; /// el prefab que da forma a las baldosas que forman la malla

        [Tooltip("Multiplicador de vertices para el collider de la malla.")]
        [SerializeField]
        private float _colliderFactor = 0.5f;

        /// <summary>
        /// Largest height difference allowed between a vertex and any of its eight neighbours
        /// before BreakHeights moves sand downhill.
        /// </summary>
        [Tooltip("Factor de desmoronamiento de la arena, a más bajo el valor, menos inclinación necesita para desmoronarse")]
        [SerializeField]
        private float _crumbleFactor = 0.7f;
        /// <summary>
        /// Threshold for the points added by SetAuxValuesForSmooth. Each call overwrites it, so the
        /// last call's value applies to every point still queued.
        /// </summary>
        private float _auxCrumbleFactor = 0.7f;

        [Tooltip("Cada MaxFrame frames, las mallas checkean con sus alrededores para hacer correcciones de aspecto visual")]
        [SerializeField]
        private int _maxVisualFrame = 10; /// numero de frames maximo que pueden pasar sin hacer comprobaciones de vecinos visuales

        [SerializeField]
        [Tooltip("Cada MaxFrame frames, las mallas checkean con sus alrededores para hacer correcciones del collider")]
        private int _maxColFrame = 10; /// numero de frames maximo que pueden pasar sin hacer comprobaciones de vecinos de colisión

        [SerializeField]
        [Tooltip("Cada normalsRecalculateTime segundos, las mallas recalculan el mapa de normales. ")]
        private float _normalsRecalculateTime = 10f; /// tiempo que ha de pasar para que las mallas recalculen sus normales

        [SerializeField]
        [Tooltip("Cada cuanto tiempo se actualiza el aspecto visual de las mallas.")]
        private float _meshRefreshRate = 0.1f; /// el tiempo que pasa entre que las mallas refrescan su aspecto visual

        /// <summary>
        /// Recomputed from scratch on each coroutine tick as the sum of all tiles' counters, so
        /// values typed in the inspector are overwritten.
        /// </summary>
        [SerializeField]
        [Tooltip("Es la cantidad de arena que se ha manipulado desde que se pulsó reset. Un número negativo quiere decir que se está subiendo más altura de la que se baja en la arena al manipularla, o sea qu3 se está creando arena de más. Y viceversa con u numero positivo")]
        private float totalSandManipulated = 0; /// cuanta arena se ha manipulado en total

        /// <summary>
        /// Read by the update coroutine, which zeroes every tile counter on the next tick and then
        /// clears this flag.
        /// </summary>
        [Tooltip("Resetea el contador de totalSandManipulated, util para el debugeo cuando compruebas si una maquina está creando o destruyendo arena al manipularla")]
        public bool reset;

        /// <summary>
        /// Gates SetVertexModified entirely; while false, the per-vertex colour state in
        /// _vertexModified is never written after creation.
        /// </summary>
        [Tooltip("Para que la arena se pinte de otro color al ser manipulada. DESARROLLO PENDIENTE.")]
        public bool m_paint = false;

        [Tooltip("Al presionarse, iguala el mapa de alturas de la malla deformable a la malla del terreno que tenga debajo.")]
        public bool m_adaptate = false;

        /// <summary>
        /// Frontier of zone-space points to test for crumbling. Each SmoothTerrain call consumes
        /// the whole set and replaces it with the points that step affected.
        /// </summary>
        private HashSet<Vector2> _smoothPoints = new HashSet<Vector2>(); //set del DeformableMeshZone
        private HashSet<Vector2> _auxSmoothPoints = new HashSet<Vector2>(); //Set auxiliar que añaden los DMF singletons vecinos a los vértices necesarios
        /// <summary>
        /// Kept false while InitZone settles the initial terrain, so no raycasts run then; set true
        /// afterwards so that sand under an obstacle-layer collider is not lowered.
        /// </summary>
        private bool _beCarefulWithObstacles = false; /// atributo que hace que se lanzen comprobaciones en frío para que la arena no caiga por debajo de obstáculos en el aspecto visual, la comprobación de uevo en los componentes de los colliders

        /// <summary>
        /// Divisor for _squareDivNum: with 20 vertices per side, 20 / 4 = 5 vertices from each tile
        /// edge count as near the edge.
        /// </summary>
        private int _numOfDivision = 4; /// numero de divisiones que voy a hacer en las baldosas de la zona para actualizar la malla cuando pasa por encima de los bordes
        /// <summary>
        /// Filled by the update coroutine with the indices of tiles it rebuilt, without duplicates,
        /// and drained by NetUpdateMeshes every half second.
        /// </summary>
        private List<int> _tilesModified = new List<int>(); //Los tiles que hay que cambiar

        /// <summary>
        /// Radius in vertices of the circle that SetVertexModified recolours around each edited
        /// vertex.
        /// </summary>
        private int _paintRadius = 5;

        [SerializeField]
        [Tooltip("Indica qué vehiculo va a operar sobre esta zona.")]
        private string _vehicleName; /// nombre del vehiculo que le corresponde esta zona

        [SerializeField]
        [Tooltip("id de la malla deformable")]
        private int _id;

        /// <summary>
        /// Layer name used by BreakHeights' upward raycast to decide whether a lower vertex sits
        /// under an obstacle.
        /// </summary>
        [Tooltip("El layer que bloquea el desmoronamiento de la arena cuando se detecta sobre ella")]
        public string _obstacleLayer;

        /// <summary>
        /// Zone-wide heights relative to this transform. The first index runs along world z and the
        /// second along world x (see InternalPos2WorldPos and Adaptate), and the same array is
        /// handed by reference to every tile.
        /// </summary>
        private float[,] _vertexArray; /// _vertexArray es el heightmap en realidad
        private Mesh _mesh;
        [SerializeField]
        private MeshController[] _arrayMesh;

        public MeshController[] ArrayMesh { get => _arrayMesh; set => _arrayMesh = value; }
        public float ColliderFactor { get => _colliderFactor; set => _colliderFactor = value; }
        public int TileSideSize { get => _tileSideSize; }
        public int VerticesPerTileSide { get => _verticesPerTileSide; }
        public int NumOfTiles { get => _numOfTiles; }
        public int Id { get => _id; set => _id = value; }
        public float[,] VertexArray { get => _vertexArray; set => _vertexArray = value; }
        public string VehicleName { get => _vehicleName; }

        /// <summary>
        /// Per-vertex colour blend state, the same size as _vertexArray and also passed by
        /// reference to the tiles.
        /// </summary>
        private VextexModification[,] _vertexModified;
        /// <summary>
        /// World distance between neighbouring vertices: _tileSideSize / _verticesPerTileSide, for
        /// example 20 / 20 = 1.
        /// </summary>
        private float _squareSize;
        /// <summary>
        /// Shared out-parameter for the raycasts in BreakHeights and Adaptate.
        /// </summary>
        private RaycastHit _hit;

        private int _verticesPerMeshZoneSide; /// cuantos vertices hay por lado en la zona entera
        /// <summary>
        /// Vertices from a tile border within which Check_Mesh_Dirty also dirties neighbouring
        /// tiles.
        /// </summary>
        private int _squareDivNum; /// numero de divisiones que hay que hacer en las baldosas de la zona para actualizar la malla cuando pasa por encima de los bordes

        // Injections
        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;

        [Inject]
        private IMiningOperationsService _miningOperationsService;

        /// <summary>
        /// Queried by InitZone so that a replay rebuilds the tiles once even when started as a
        /// client.
        /// </summary>
        [Inject]
        private TellaDor.SimulatorModes.ISimulatorModes simMode;

        /// <summary>
        /// Función utilizada por la máquina por defecto, solo se comporta como template del addNoiseInPoint, simplemente agrega altura pero es sencilla y rápida
        /// </summary>
        /// <param name="mesh_ID">identificador de la malla baldosa</param>
        /// <param name="vertex">vertice de mesh_ID</param>
        /// <param name="value_of_digg">valor a aumentar a la altura</param>
        /// <param name="smooth">Redistribuye la altura alrededor del punto manipulado</param>
        public void AddOrRemoveInPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
        {
            // Decodes a tile-local flat vertex index: with 20 vertices per side, vertex 47 is row
            // 2, col 7, and mesh_ID 6 with 4 tiles is meshrow 1, meshcol 2. These are written into
            // the shared row/col fields before the private overload applies the height and
            // Check_Mesh_Dirty flags the affected tiles. No range or height limit check is done
            // here beyond Mod_Vertex's bounds test.
            row = vertex / _verticesPerTileSide;
            col = vertex % _verticesPerTileSide;
            meshrow = mesh_ID / _numOfTiles;
            meshcol = mesh_ID % _numOfTiles;
            AddOrRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);
            Check_Mesh_Dirty(col, row, meshcol, meshrow);
        }

        /// <summary>
        /// Takes a point in zone coordinates, where tiles overlap by one vertex, so it divides by
        /// _verticesPerTileSide - 1. For example, x = 43 with 20 vertices gives meshcol 2, col 5,
        /// because 2 * 19 + 5 = 43. A shared edge vertex such as x = 38 resolves to the start of
        /// tile 2 rather than the end of tile 1. Returns Mod_Vertex's result, so callers learn
        /// whether the point fell outside the grid.
        /// </summary>
        public bool SetPoint(Vector2 point, float value_of_digg)
        {
            int meshcol = (int)point.x / (_verticesPerTileSide - 1);
            int meshrow = (int)point.y / (_verticesPerTileSide - 1);
            int col = (int)point.x % (_verticesPerTileSide - 1);
            int row = (int)point.y % (_verticesPerTileSide - 1);
            bool modificationSucceded = Mod_Vertex(col, row, meshcol, meshrow, value_of_digg);
            Check_Mesh_Dirty(col, row, meshcol, meshrow);
            return modificationSucceded;
        }

        /// <param name="smooth">Redistribuye la altura alrededor del punto manipulado</param>
        public float SetPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
        {
            // Returns the old height minus the new one, or 0 when the value is rejected. With a
            // limit heightmap the value must not exceed the limit at that vertex; without one it
            // must be at least _minHeight. The zone index is meshcol * _verticesPerTileSide + col
            // - meshcol, so tile 2, col 5 with 20 vertices is index 43. The height difference has
            // to be read before AddOrRemoveInPoint overwrites the vertex.
            float dif = 0;
            int col, row, meshrow, meshcol;
            row = vertex / _verticesPerTileSide;
            col = vertex % _verticesPerTileSide;
            if ((_limitHeight != null && value_of_digg <= _limitHeight[(mesh_ID % _numOfTiles) * _verticesPerTileSide + col - (mesh_ID % _numOfTiles), (mesh_ID / _numOfTiles) * _verticesPerTileSide + row - (mesh_ID / _numOfTiles)]) || (_limitHeight == null && value_of_digg >= _minHeight))
            {
                meshrow = mesh_ID / _numOfTiles;
                meshcol = mesh_ID % _numOfTiles;
                dif = _vertexArray[meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow] - value_of_digg;
                SetVertexModified(ref _vertexModified, meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow, _paintRadius, true);
                Vector3 pos = transform.position;

                pos.Set(pos.x + (meshcol * _tileSideSize), pos.y, pos.z);
                AddOrRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);
                Check_Mesh_Dirty(col, row, meshcol, meshrow);
            }
            return dif;
        }

        /// <summary>
        /// Scratch fields written by the public AddOrRemoveInPoint overload, so each call
        /// overwrites the values from the previous one.
        /// </summary>
        private int row, col, meshrow, meshcol;

        /// <summary>
        /// Order matters: the arrays must exist before the tiles receive them by reference, and the
        /// tiles and their neighbour links must exist before any smoothing, because crumbling calls
        /// Check_Mesh_Dirty, which indexes _arrayMesh. With 4 tiles of 20 vertices the zone side is
        /// 80 and _squareDivNum is 5.
        /// </summary>
        public void InitZone(bool isClient = false)
        {
            _verticesPerMeshZoneSide = _numOfTiles * _verticesPerTileSide;
            _squareDivNum = _verticesPerTileSide / _numOfDivision;
            _squareSize = (float)_tileSideSize / (float)_verticesPerTileSide;
            _arrayMesh = new MeshController[_numOfTiles * _numOfTiles];

            _vertexArray = new float[_verticesPerMeshZoneSide, _verticesPerMeshZoneSide];
            _vertexModified = new VextexModification[_verticesPerMeshZoneSide, _verticesPerMeshZoneSide];

            InstantiateParticles(sandParticles);

            // Inicializaciones
            InitMesh();
            CreateTilesMesh();
            AddTilesNeighbors();
            LoadHeight();

            // Every interior point is seeded, and SmoothTerrain is repeated until a step leaves no
            // affected points. During this, obstacle raycasts are off and nothing has been sent to
            // the network yet.
            SmoothInit();

            _beCarefulWithObstacles = false;
            while (_smoothPoints.Count > 0)
            {
                SmoothTerrain();
            }

            // Only a non-client rebuilds the tiles right away and starts the refresh and
            // network-report coroutines; clients get their updates elsewhere.
            if (!isClient)
            {
                UpdateTerrain();
                StartCoroutine(UpdateTerrain(_meshRefreshRate));
                NetUpdatingMeshes();
            }
            if (simMode.IsReplayMode())
                UpdateTerrain();

            _beCarefulWithObstacles = true;
        }

        /// <summary>
        /// Runs one propagation step. Each queued point is passed to BreakHeights with
        /// _crumbleFactor, and each point received from SetAuxValuesForSmooth with
        /// _auxCrumbleFactor. Every neighbour they report, lowered or merely too steep, becomes the
        /// next step's frontier. Running out of points ends InitZone's settling loop; the coroutine
        /// simply calls this once per tick.
        /// </summary>
        private void SmoothTerrain()
        {
            HashSet<Vector2> allNeighbours = new HashSet<Vector2>();
            Vector2[] pointsAffected;
            int arrayLimit;

            foreach (Vector2 sPoint in _smoothPoints)
            {
                arrayLimit = BreakHeights(sPoint, _crumbleFactor, out pointsAffected);
                for (int i = 0; i < arrayLimit; ++i)
                {
                    if (!allNeighbours.Contains(pointsAffected[i]))
                        allNeighbours.Add(pointsAffected[i]);
                }
            }

            if (_auxSmoothPoints.Count > 0)
            {
                foreach (Vector2 sPoint in _auxSmoothPoints)
                {
                    arrayLimit = BreakHeights(sPoint, _auxCrumbleFactor, out pointsAffected);
                    for (int i = 0; i < arrayLimit; ++i)
                    {
                        if (!allNeighbours.Contains(pointsAffected[i]))
                        {
                            allNeighbours.Add(pointsAffected[i]);
                        }
                    }
                }
                _auxSmoothPoints.Clear();
            }


            _smoothPoints.Clear();
            _smoothPoints = new HashSet<Vector2>(allNeighbours);

            allNeighbours.Clear();
            pointsAffected = null;
            allNeighbours = null;
        }

        /// <summary>
        /// Salva la textura de mapa de alturas en una ubicación por defecto
        /// </summary>
        public void Save_Height()
        {
            // The coroutine is started by its string name, so renaming FileSavePNG breaks this
            // call silently.
            StartCoroutine("FileSavePNG");
        }

        /// <summary>
        /// Actualiza los meshes de TileMeshs, NO REALIZA COMPROBACIÓN DE ÍNDICES (RIESGOSO)
        /// </summary>
        public void UpdateTerrain()
        {
            // Calls mUpdate on each dirty tile until that tile clears its own dirty flag, so it
            // only returns once every MeshController has done so. It then runs a single crumble
            // step. Unlike the coroutine, it records nothing in _tilesModified.
            for (int i = 0; i < (_numOfTiles * _numOfTiles); i++)
            {
                // Si esta "marcada", actualiza el mesh
                if (_arrayMesh[i].dirty)
                {
                    while (_arrayMesh[i].dirty)
                    {
                        _arrayMesh[i].mUpdate(ref _vertexArray, ref _vertexModified);
                    }
                }
            }
            SmoothTerrain();
        }

        /// <summary>
        /// Notifica a los clientes que la malla cuyo indice es tileindex se ha modificado para que estos lo mimen.
        /// </summary>
        /// <param name="tileindex">Indice de la malla que se ha modificado</param>
        public void NotifyTileUpdated(int tileindex)
        {
            // Passes this zone's Id with the tile index to the mining service's network
            // notification.
            _miningOperationsService.NetNotifyMeshTileModified(Id, tileindex);
        }

        /// <summary>
        /// Realiza la llamada de la RPC que obtiene los valores auxiliares para el SmoothTerrain en otras instancias del juego (incluidos servidores) para que el suavizado
        /// de montañas sea uniforme en todo el mapa deformable.
        /// </summary>
        /// <param name="meshID">El identificador de la tile</param>
        /// <param name="vertexes">El x,y del vértice</param>
        /// <param name="auxCrumbleFactor">El factor de desmoronamiento auxiliar del vértice comprobado</param>
        public void SetAuxValuesForSmooth(int meshID, int[] vertexes, float auxCrumbleFactor)
        {
            // Converts each tile-local flat vertex index of tile meshID into zone coordinates, the
            // same way as SetPoint, and queues it for the next SmoothTerrain step. For example,
            // vertex 47 in tile 6 (4 tiles, 20 vertices) is zone point (2 * 19 + 7, 1 * 19 + 2) =
            // (45, 21).
            int auxRow, auxCol, auxMeshrow, auxMeshcol;
            foreach (int vertex in vertexes)
            {
                auxRow = vertex / _verticesPerTileSide;
                auxCol = vertex % _verticesPerTileSide;
                auxMeshrow = meshID / _numOfTiles;
                auxMeshcol = meshID % _numOfTiles;

                Vector2 smoothPoint = new Vector2((auxMeshcol * _verticesPerTileSide) + auxCol - auxMeshcol, (auxMeshrow * _verticesPerTileSide) + auxRow - auxMeshrow);
                if (!_auxSmoothPoints.Contains(smoothPoint))
                    _auxSmoothPoints.Add(smoothPoint);
            }
            _auxCrumbleFactor = auxCrumbleFactor;
        }

        /// <summary>
        /// Corrutina que llama a otra corrutina para que se notifiquen a los clientes que las mallas que han sido modificadas han sido actualizadas y que se mime el mapa de alturas una vez
        /// se termine la modificación de la arena, es decir, cuando ya no se toque nada en los DMF.
        /// </summary>
        public void NetUpdatingMeshes()
        {
            // Empties the pending list before starting the reporting loop so that tiles rebuilt
            // during InitZone are not reported.
            _tilesModified.Clear();
            StartCoroutine(NetUpdateMeshes());
        }

        /// <summary>
        /// Stops both coroutines before dropping the arrays, since their loops index _arrayMesh and
        /// the height arrays on every tick. Particle systems are destroyed only when a prefab was
        /// set, because only then was the pool created.
        /// </summary>
        public void Dispose()
        {
            StopAllCoroutines();
            _tilesModified.Clear();
            _tilesModified = null;
            _limitHeight = null;
            _vertexArray = null;
            _vertexModified = null;
            _smoothPoints.Clear();
            _smoothPoints = null;
            foreach (MeshController MC in ArrayMesh)
            {
                MC.Dispose();
            }
            _arrayMesh = null;

            if (sandParticles != null)
            {
                for (int i = 0; i < particlesArray.Length; i++)
                    Destroy(particlesArray[i]);
                particlesArray = null;
            }
        }

        /// <summary>
        /// Corrutina que mantiene actualizadas las mallas de la zona y solo realiza modificaciones y comprobaciones de vecinos con cada mesh_refresh_rate
        /// </summary>
        /// <param name="meshRefreshRate">Intervalo de tiempo entre las actualizaciones de la malla</param>
        private IEnumerator UpdateTerrain(float meshRefreshRate)
        {
            // Each tick rebuilds dirty tiles with a single mUpdate call each, sums the tiles' sand
            // counters, and records rebuilt tile indices for NetUpdateMeshes. It then advances
            // crumbling by one step before waiting meshRefreshRate seconds. Because the counters
            // are zeroed before they are summed, a reset shows 0 on that same tick.
            while (true)
            {
                bool refresh = false;
                totalSandManipulated = 0;

                for (int i = 0; i < (_numOfTiles * _numOfTiles); i++)
                {
                    if (reset)
                        _arrayMesh[i].totalSandManipulated = 0;

                    totalSandManipulated += _arrayMesh[i].totalSandManipulated;

                    // Si esta "marcada", actualiza el mesh
                    if (_arrayMesh[i].dirty)
                    {
                        refresh = true;
                        _arrayMesh[i].mUpdate(ref _vertexArray, ref _vertexModified);
                        if (!_tilesModified.Contains(i))
                        {
                            _tilesModified.Add(i);
                        }
                    }
                }
                reset = false;
                SmoothTerrain();

                yield return new WaitForSeconds(meshRefreshRate);
            }
        }

        /// <summary>
        /// Corrutina que cada medio segundo transmite al servidor los tiles que se han modificado durante ese intervalo de tiempo para que sean mimados en el resto de clientes
        /// </summary>
        private IEnumerator NetUpdateMeshes()
        {
            // Each report sends the tile through both the network notification and the service's
            // NotifyTileModified, then empties the list. Both coroutines run on the main thread,
            // so they never touch _tilesModified at the same time.
            while (true)
            {
                for (int i = 0; i < _tilesModified.Count; i++)
                {
                    NotifyTileUpdated(_tilesModified[i]);
                    _miningOperationsService.NotifyTileModified(Id, _tilesModified[i]);
                }

                _tilesModified.Clear();
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Desmorona arena si cumple condiciones (inclinación mayor a crumbleFactor), además realiza modificaciones en los vértices afectados, para ello:
        /// -Comprueba todos los vecinos de point cumpla las condiciones (no exceda el mapa de alturas máximas si lo hay).
        /// -Si un vecino se desmorona saca la diferencia de arena, le asigna la mitad al vecino y la otra mitad a point.
        /// </summary>
        /// <param name="point">Punto de partida para la operación</param>
        /// <param name="crumbleFactor">Factor de desmoronamiento de la arena</param>
        /// <returns>Los vecinos afectados</returns>
        private int BreakHeights(Vector2 point, float crumbleFactor, out Vector2[] pointsAffected)
        {
            // Compares the point with its 3x3 neighbourhood inside PointValid's margin. A
            // neighbour differing by more than crumbleFactor is returned in pointsAffected. If it
            // is lower and not under an obstacle, it is raised by dif / 8, and the base is later
            // lowered by the sum of those shares plus 0.05. Example: base 2, one neighbour at 1,
            // factor 0.7: the neighbour becomes 1.125 and the base 2 - 0.175 = 1.825. Returns how
            // many of the nine slots are filled; at most eight can be.
            Vector2 neighbourPoint = point;
            int affectedPoints = 0;
            int sandToAdd = 0;
            pointsAffected = new Vector2[9];

            // The base height is read once, so every neighbour is compared with the height from
            // before this call, even after some sand has moved.
            float hBase = _vertexArray[(int)point.x, (int)point.y];

            float hNeighbour = 0;
            float dif;
            float sandInMeshBases = 0.05f; /// 5 centimetros de arena que salen de la nada cuando se desmorona la arena. SI SE QUIERE QUITAR CAMBIAR EL INICIALIZADOR
            float meshPointIndex = GetPointMeshID(point);
            float neighbourMeshIndex;
            bool pointValid = true;
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    neighbourPoint.Set(point.x + i, point.y + j);
                    neighbourMeshIndex = GetPointMeshID(neighbourPoint);
                    pointValid = PointValid(point, neighbourPoint);
                    if (pointValid)
                    {
                        hNeighbour = _vertexArray[(int)neighbourPoint.x, (int)neighbourPoint.y];
                        if (i != 0 || j != 0)
                        {
                            dif = Mathf.Abs(hNeighbour - hBase);
                            /// si la diferencia es mayor que crumbleFactor hay que desmoronar

                            if (dif > crumbleFactor)
                            {
                                // Higher neighbours are only reported, not changed: they become
                                // frontier points, and when processed as a base they push their
                                // own sand downhill.
                                if (hNeighbour < hBase) /// si es un punto mas bajo
                                {
                                    Vector3 currentPos = InternalPos2WorldPos(neighbourPoint);
                                    // Raises the ray origin to the neighbour's current height, so
                                    // only colliders above the sand surface block the slide.
                                    currentPos.Set(currentPos.x, currentPos.y + _vertexArray[(int)neighbourPoint.x, (int)neighbourPoint.y], currentPos.z);
                                    bool underObstacle = false;

                                    // COMPROBACIÓN EN FRÍO
                                    if (_beCarefulWithObstacles)
                                    {
                                        underObstacle = Physics.Raycast(currentPos, Vector3.up, out _hit, 1000.0f, 1 << LayerMask.NameToLayer(_obstacleLayer));
                                    }

                                    if (!underObstacle)
                                    {
                                        // SetPoint fails for points outside the tile grid; such a
                                        // neighbour is neither counted nor reported.
                                        if (SetPoint(neighbourPoint, hNeighbour + (dif / 8)))
                                        {
                                            sandInMeshBases += dif / 8;
                                            sandToAdd++;
                                            pointsAffected[affectedPoints] = neighbourPoint;
                                            affectedPoints++;
                                            PlayParticles(currentPos);
                                        }
                                    }
                                    else
                                    {
                                        // A lower neighbour covered by an obstacle keeps its
                                        // height but stays in the frontier, so it is tested again
                                        // on the next step.
                                        pointsAffected[affectedPoints] = neighbourPoint;
                                        affectedPoints++;
                                    }
                                }
                                else
                                {
                                    pointsAffected[affectedPoints] = neighbourPoint;
                                    affectedPoints++;
                                }
                            }
                        }
                    }
                }
            }
            // The base loses the 0.05 starting amount on top of what the neighbours gained, and
            // this only happens when at least one neighbour actually received sand.
            if (sandToAdd > 0)
            {
                SetPoint(point, hBase - sandInMeshBases);
                PlayParticles(InternalPos2WorldPos(neighbourPoint));
            }
            return affectedPoints;
        }

        /// <summary>
        /// Inicializa el mesh, preferiblemente llamar siempre a esta función para inicializar cada mesh de la zona
        /// </summary>
        private void InitMesh()
        {
            // Sets every height to 0 and resets every vertex's colour state (only while m_paint is
            // on) before LoadHeight applies any texture.
            for (int i = 0; i < _verticesPerMeshZoneSide; i++)
            {
                for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                {
                    _vertexArray[i, j] = 0;
                    /// la y de (i,j) en la malla es la y de (j,i) 
                    /// es decir, los valores de i j se tienen que mapear
                    /// vertexArray[i][j] = vertexArray[j][i]
                    SetVertexModified(ref _vertexModified, i, j, _paintRadius, false);
                }
            }
        }

        /// <summary>
        /// Samples the input heightmap per vertex with GetPixelProportional and scales grey by
        /// _maxHeight; without a texture the heights stay at 0. A limit texture builds _limitHeight
        /// in the same way, and leaving _limitHeight null switches SetPoint to the _minHeight
        /// check.
        /// </summary>
        private void LoadHeight()
        {
            if (_heightMap)
            {
                for (int i = 0; i < _verticesPerMeshZoneSide; i++)
                {
                    for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                    {
                        float x = GetPixelProportional(i, j, _heightMap);
                        _vertexArray[i, j] = _maxHeight * x;

                        SetVertexModified(ref _vertexModified, i, j, _paintRadius, true, true);
                    }
                }
            }
            if (_limitHeightmap != null)
            {
                _limitHeight = new float[_verticesPerMeshZoneSide, _verticesPerMeshZoneSide];

                for (int i = 0; i < _verticesPerMeshZoneSide; i++)
                {
                    for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                    {
                        float x = GetPixelProportional(i, j, _limitHeightmap);
                        _limitHeight[i, j] = _maxHeight * x;
                    }
                }
            }
        }

        /// <summary>
        /// Waits for end of frame, writes each height divided by _maxHeight as grey into an RGB
        /// texture one pixel per vertex, and saves it under Application.dataPath/HeightMaps. Pixel
        /// index k * side + j puts _vertexArray[j, k] at pixel (j, k), the same mapping LoadHeight
        /// reads with GetPixel(i, j).
        /// </summary>
        private IEnumerator FileSavePNG()
        {
            yield return new WaitForEndOfFrame();

            int sideSize = _verticesPerMeshZoneSide;

            Color[] pixels = new Color[sideSize * sideSize];

            Texture2D outTex = new Texture2D(sideSize, sideSize, TextureFormat.RGB24, false);
            outTex.wrapMode = TextureWrapMode.Clamp;

            // Convertimos los float de cada vértice a colores para escribir. Paso inverso en LoadHeight
            for (int j = 0; j < sideSize; j++)
            {
                for (int k = 0; k < sideSize; k++)
                {
                    float greyvalue = _vertexArray[j, k] / _maxHeight;
                    Color hColor = new Color(greyvalue, greyvalue, greyvalue, 1);
                    pixels[k * sideSize + j] = hColor;
                }
            }

            outTex.SetPixels(pixels);

            outTex.Apply();

            byte[] texFileout;
            texFileout = outTex.EncodeToPNG();

            Destroy(outTex);

            string rootPath = Application.dataPath + "/HeightMaps";
            if (!Directory.Exists(rootPath))
                Directory.CreateDirectory(rootPath);

            // Uses the first free name among Heightmap1 to Heightmap9. When all nine exist,
            // Heightmap1 is deleted and rewritten, so every later save lands in slot 1.
            int fileindex = 1;
            for (fileindex = 1; fileindex < 10; fileindex++)
                if (!File.Exists(rootPath + "/Heightmap" + fileindex + ".png"))
                    break;

            if (fileindex == 10)
            {
                fileindex = 1;
                if (File.Exists(rootPath + "/Heightmap1.png"))
                    File.Delete(rootPath + "/Heightmap1.png");

            }

            File.WriteAllBytes(rootPath + "/Heightmap" + fileindex + ".png", texFileout);
        }

        private GameObject auxNewMesh;
        private MeshController auxMeshController;

        /// <summary>
        /// Creates one tile per grid cell, through the injected creation service when present and
        /// otherwise with Instantiate. Tile (i, j) gets index i * _numOfTiles + j and is placed i
        /// and j steps of (_tileSideSize - _squareSize) along world x and z. With 20 and 1 that is
        /// 19 units, which matches the one-vertex overlap in the height array indexing.
        /// </summary>
        private void CreateTilesMesh()
        {
            for (int i = 0; i < _numOfTiles; i++)
            {
                for (int j = 0; j < _numOfTiles; j++)
                {
                    auxNewMesh = ObjectUtil.IsNull(_gameObjectCreationService) ? Instantiate(_tilePrefab) : _gameObjectCreationService.Create(_tilePrefab); // factory
                    auxNewMesh.transform.parent = transform;
                    auxNewMesh.transform.localPosition = Vector3.zero;
                    int mesh_id = i * _numOfTiles + j;

                    auxNewMesh.transform.position = auxNewMesh.transform.position + new Vector3((i * _tileSideSize) - (i * _squareSize), 0.0f, (j * _tileSideSize) - (j * _squareSize));
                    auxMeshController = auxNewMesh.GetComponent<MeshController>();
                    auxMeshController.Num_X = _verticesPerTileSide;
                    auxMeshController.Num_Y = _verticesPerTileSide;
                    auxMeshController.Mesh_ID = mesh_id;
                    auxMeshController.Length_X = _squareSize;
                    auxMeshController.Width_Y = _squareSize;
                    auxMeshController.Tiles = _numOfTiles;
                    auxMeshController.MaxVisualFrame = _maxVisualFrame;
                    auxMeshController.MaxColFrame = _maxColFrame;
                    auxMeshController.NormalsRecalculateTime = _normalsRecalculateTime;
                    auxMeshController.ColorModFactor = _colorModFactor;
                    // Marked dirty from the start so the first UpdateTerrain builds its mesh.
                    auxMeshController.Set_Dirty(true);

                    auxNewMesh.name = "Mesh" + i + ":" + j;
                    // The start offsets are j * (_verticesPerTileSide - 1) on the first array axis
                    // and i * (_verticesPerTileSide - 1) on the second, so the tile's column index
                    // j runs along world z.
                    auxMeshController.Initialize(ref _vertexArray, ref _vertexModified, j * _verticesPerTileSide - j, i * _verticesPerTileSide - i, this);
                    auxMeshController.GraphicMaterial = _graphicMaterial;
                    auxMeshController.PhysicMaterial = _physicMaterial;
                    _arrayMesh[mesh_id] = auxMeshController;
                }
            }
        }

        /// <summary>
        /// Links every tile to the tiles around it in the grid, including diagonals: 3 for a
        /// corner, 5 for an edge tile and 8 for an interior tile. It must run after CreateTilesMesh
        /// has filled every slot of _arrayMesh.
        /// </summary>
        private void AddTilesNeighbors()
        {
            for (int i = 0; i < _numOfTiles; i++)
            {
                for (int j = 0; j < _numOfTiles; j++)
                {
                    int mesh_id = i * _numOfTiles + j;
                    auxMeshController = _arrayMesh[mesh_id];
                    int temp = i - 1;
                    if (i > 0)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j]);
                        if (j > 0)
                            auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j - 1]);
                        if (j < _numOfTiles - 1)
                            auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j + 1]);
                    }
                    if (i < _numOfTiles - 1)
                    {
                        temp = i + 1;
                        auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j]);
                        if (j > 0)
                            auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j - 1]);
                        if (j < _numOfTiles - 1)
                            auxMeshController.mNeighbors.Add(_arrayMesh[temp * _numOfTiles + j + 1]);
                    }
                    if (j > 0)
                        auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j - 1]);
                    if (j < _numOfTiles - 1)
                        auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j + 1]);

                    _arrayMesh[mesh_id] = auxMeshController;
                }
            }
        }

        /// <summary>
        /// Edits near a tile border also change vertices that neighbouring tiles draw, so those
        /// tiles are dirtied too. Rows are tested first; only for a row near the border are corner
        /// tiles included. Example with 20 vertices and _squareDivNum 5: row 3 takes the lower-edge
        /// path, row 16 the upper one, and rows 5 to 15 fall through to the column tests.
        /// </summary>
        private void Check_Mesh_Dirty(int col, int row, int meshcol, int meshrow)
        {
            if (row < _squareDivNum)
            {
                Mod_Down_Edge(col, row, meshcol, meshrow);
            }
            else if (row > (_verticesPerTileSide - _squareDivNum))
            {
                Mod_Up_Edge(col, row, meshcol, meshrow);
            }
            else if (col < _squareDivNum)
            {
                Mod_L_Edge(col, row, meshcol, meshrow);
            }
            else if (col > (_verticesPerTileSide - _squareDivNum))
            {
                Mod_R_Edge(col, row, meshcol, meshrow);
            }
            else
            {
                int mesh_id = meshrow * _numOfTiles + meshcol;
                if (mesh_id < _numOfTiles * _numOfTiles)
                    _arrayMesh[mesh_id].Set_Dirty(true);
            }
        }

        /// <summary>
        /// Dirties the tile and the one at meshrow - 1, plus the two tiles on the left or right
        /// side when the column is also near a border.
        /// </summary>
        private void Mod_Down_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol, meshrow - 1);
            if (col < _squareDivNum)
            {
                Update_Mesh(col, row, meshcol - 1, meshrow - 1);
                Update_Mesh(col, row, meshcol - 1, meshrow);
            }
            if (col > (_verticesPerTileSide - _squareDivNum))
            {
                Update_Mesh(col, row, meshcol + 1, meshrow - 1);
                Update_Mesh(col, row, meshcol + 1, meshrow);
            }
        }

        /// <summary>
        /// Mirror of Mod_Down_Edge toward meshrow + 1.
        /// </summary>
        private void Mod_Up_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol, meshrow + 1);
            if (col < _squareDivNum)
            {
                Update_Mesh(col, row, meshcol - 1, meshrow + 1);
                Update_Mesh(col, row, meshcol - 1, meshrow);
            }
            if (col > (_verticesPerTileSide - _squareDivNum))
            {
                Update_Mesh(col, row, meshcol + 1, meshrow + 1);
                Update_Mesh(col, row, meshcol + 1, meshrow);
            }
        }

        private void Mod_R_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol + 1, meshrow);
        }

        private void Mod_L_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol - 1, meshrow);
        }

        /// <summary>
        /// Writes the height, then queues the vertex's zone coordinates for crumbling when smooth
        /// is set. The point is queued even if Mod_Vertex rejected the coordinates.
        /// </summary>
        private void AddOrRemoveInPoint(int col, int row, int meshcol, int meshrow, float value_of_digg, bool smooth = false)
        {
            Mod_Vertex(col, row, meshcol, meshrow, value_of_digg);
            if (smooth)
                _smoothPoints.Add(new Vector2((meshcol * _verticesPerTileSide) + col - meshcol, (meshrow * _verticesPerTileSide) + row - meshrow));
        }

        /// <summary>
        /// Returns false for tile-local coordinates outside the grid and for any exception while
        /// writing. Otherwise it stores the height at the zone index shared by overlapping tiles
        /// and updates the colour state.
        /// </summary>
        private bool Mod_Vertex(int col, int row, int meshcol, int meshrow, float h_value)
        {
            if (col < 0 || row < 0 || meshcol < 0 || meshrow < 0 || meshcol >= _numOfTiles || meshrow >= _numOfTiles || col >= _verticesPerTileSide || row >= _verticesPerTileSide)
                return false;
            else
            {
                try
                {
                    Vector3 pos = transform.position;
                    pos += new Vector3(col * _tileSideSize, 0.0f, row * _tileSideSize);

                    _vertexArray[meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow] = h_value;
                    SetVertexModified(ref _vertexModified, meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow, _paintRadius, true);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private int limit, Radius2;
        private float Dist, alpha;

        /// <summary>
        /// While m_paint is on, it updates every vertex strictly inside the circle of Radius around
        /// (x, y), clamped to the array. The box's exclusive upper bound x + Radius loses nothing,
        /// because dx = Radius already fails dist² &lt; Radius². An edit sets alpha to 1 with
        /// autoPaint, or adds Time.deltaTime to it capped at 1; value false sets it to 0. The old
        /// value is kept in prevValue. It uses shared scratch fields, so calls must not overlap.
        /// </summary>
        public void SetVertexModified(ref VextexModification[,] VertexModified, int x, int y, int Radius, bool value, bool autoPaint = false)
        {
            limit = _verticesPerMeshZoneSide;

            if (m_paint)
            {
                int _x = x - Radius;
                int x_ = x + Radius;
                int _y = y - Radius;
                int y_ = y + Radius;

                if (_x < 0) _x = 0;
                if (_y < 0) _y = 0;
                if (x_ > limit) x_ = limit;
                if (y_ > limit) y_ = limit;

                Radius2 = Radius * Radius;
                Dist = 0;

                for (int i = _x; i < x_; i++)
                {
                    for (int j = _y; j < y_; j++)
                    {
                        int dx = Mathf.Abs(x - i);
                        int dy = Mathf.Abs(y - j);

                        Dist = (dx * dx) + (dy * dy);

                        if (Dist < Radius2)
                        {
                            if (value)
                            {
                                if (autoPaint)
                                {
                                    alpha = 1;
                                }
                                else
                                {
                                    alpha = VertexModified[i, j].actualValue + Time.deltaTime;
                                    if (alpha > 1) alpha = 1;
                                }
                            }
                            else
                            {
                                alpha = 0;
                            }

                            VertexModified[i, j].prevValue = VertexModified[i, j].actualValue;
                            VertexModified[i, j].actualValue = alpha;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The holder object is always created; the pool of particlesAmount copies is only built
        /// when a prefab was assigned.
        /// </summary>
        private void InstantiateParticles(ParticleSystem sandParticles)
        {
            GameObject particlesHolder = new GameObject("Particles");
            particlesHolder.transform.parent = transform;

            if (sandParticles != null)
            {
                particlesArray = new ParticleSystem[particlesAmount];

                for (int i = 0; i < particlesAmount; i++)
                    particlesArray[i] = Instantiate(sandParticles, particlesHolder.transform);
            }
        }

        /// <summary>
        /// Reuses pool entries in rotation: the next entry is moved to pos and only restarted if it
        /// has stopped. With a pool of 10, entry 9 is followed by entry 0.
        /// </summary>
        private void PlayParticles(Vector3 pos)
        {
            if (sandParticles != null)
            {
                particlesArray[currentParticle].transform.position = pos;
                if (!particlesArray[currentParticle].isPlaying)
                    particlesArray[currentParticle].Play();
                currentParticle = (currentParticle < particlesAmount - 1) ? currentParticle + 1 : 0;
            }
        }

        /// <summary>
        /// Ignores only flattened ids outside 0 to _numOfTiles² - 1.
        /// </summary>
        private void Update_Mesh(int col, int row, int meshcol, int meshrow)
        {
            int mesh_id = meshrow * _numOfTiles + meshcol;
            if (mesh_id < 0 || mesh_id >= _numOfTiles * _numOfTiles) return;
            _arrayMesh[mesh_id].Set_Dirty(true);
        }

        /// <summary>
        /// Builds per-vertex tangents from triangle positions and UVs. For each triangle it solves
        /// the UV edge system with r = 1 / (s1 * t2 - s2 * t1) and adds the s and t directions to
        /// its three vertices. Each sum is then orthonormalised against the normal, and w stores
        /// the handedness sign. If a triangle's UVs are collinear, r is infinite and the sums
        /// become non-finite.
        /// </summary>
        private void CalculateMeshTangents()
        {
            int[] triangles = _mesh.triangles;
            Vector3[] vertices = _mesh.vertices;
            Vector2[] uv = _mesh.uv;
            Vector3[] normals = _mesh.normals;

            int triangleCount = triangles.Length;
            int vertexCount = vertices.Length;

            Vector3[] tan1 = new Vector3[vertexCount];
            Vector3[] tan2 = new Vector3[vertexCount];

            Vector4[] tangents = new Vector4[vertexCount];

            for (long a = 0; a < triangleCount; a += 3)
            {
                long i1 = triangles[a + 0];
                long i2 = triangles[a + 1];
                long i3 = triangles[a + 2];

                Vector3 v1 = vertices[i1];
                Vector3 v2 = vertices[i2];
                Vector3 v3 = vertices[i3];

                Vector2 w1 = uv[i1];
                Vector2 w2 = uv[i2];
                Vector2 w3 = uv[i3];

                float x1 = v2.x - v1.x;
                float x2 = v3.x - v1.x;
                float y1 = v2.y - v1.y;
                float y2 = v3.y - v1.y;
                float z1 = v2.z - v1.z;
                float z2 = v3.z - v1.z;

                float s1 = w2.x - w1.x;
                float s2 = w3.x - w1.x;
                float t1 = w2.y - w1.y;
                float t2 = w3.y - w1.y;

                float r = 1.0f / (s1 * t2 - s2 * t1);

                Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r,
                        (t2 * z1 - t1 * z2) * r);
                Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r,
                        (s1 * z2 - s2 * z1) * r);

                tan1[i1] += sdir;
                tan1[i2] += sdir;
                tan1[i3] += sdir;

                tan2[i1] += tdir;
                tan2[i2] += tdir;
                tan2[i3] += tdir;
            }

            for (long a = 0; a < vertexCount; ++a)
            {
                Vector3 n = normals[a];
                Vector3 t = tan1[a];

                Vector3.OrthoNormalize(ref n, ref t);
                tangents[a].x = t.x;
                tangents[a].y = t.y;
                tangents[a].z = t.z;

                tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
            }

            _mesh.tangents = tangents;
        }

        /// <summary>
        /// Sets a 60 by 60 block of vertices, starting at the zone centre, to height 3; the zone
        /// side has to be at least side / 2 + 60 for the loop to stay inside the array.
        /// </summary>
        private void Make_Hill()
        {
            int _num_of_vert = Mathf.FloorToInt(_verticesPerMeshZoneSide / 2);
            for (int i = _num_of_vert; i < _num_of_vert + 60; i++)
            {
                for (int j = _num_of_vert; j < _num_of_vert + 60; j++)
                {
                    _vertexArray[i, j] = 3;
                    SetVertexModified(ref _vertexModified, i, j, _paintRadius, true);
                }
            }
        }

        /// <summary>
        /// Seeds indices 1 to _verticesPerMeshZoneSide - _verticesPerTileSide - 1 on both axes;
        /// with a side of 80 and 20 vertices per tile, that is 1 to 59.
        /// </summary>
        private void SmoothInit()
        {
            for (int i = 1; i < _verticesPerMeshZoneSide - _verticesPerTileSide; i++)
            {
                for (int j = 1; j < _verticesPerMeshZoneSide - _verticesPerTileSide; j++)
                {
                    _smoothPoints.Add(new Vector2(i, j));
                }
            }
        }

        /// <summary>
        /// Computes twice the signed area of P0, P1, P2 as a determinant. It returns 1 for a
        /// non-negative area, so collinear points give 1, and -1 for a negative area. Only NaN
        /// reaches the 0 branch.
        /// </summary>
        private int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
        {
            float area;
            area = ((1 * P1.x * P2.y) + (1 * P2.x * P0.y) + (1 * P0.x * P1.y) - ((1 * P1.x * P0.y) + (1 * P0.x * P2.y) + (1 * P2.x * P1.y)));
            if (area >= 0)
                return 1;
            else if (area < 0)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// P counts as inside when all three sub-triangles have the same sign; since a zero area
        /// reports 1, points on an edge count as inside.
        /// </summary>
        private bool PointInTriangle(Vector2 P, Vector2 P0, Vector2 P1, Vector2 P2)
        {
            int sa = signo_area(P, P0, P1);
            int sb = signo_area(P, P1, P2);
            int sc = signo_area(P, P2, P0);

            if ((sa >= 0 && sb >= 0 && sc >= 0) || (sa <= 0 && sb <= 0 && sc <= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests P against the line through P0 and P1 in slope form with exact float equality, so
        /// only exactly representable points match. A vertical line gives an infinite or NaN slope.
        /// </summary>
        private bool PointInLine(Vector2 P, Vector2 P0, Vector2 P1)
        {
            float a = (P1.y - P0.y) / (P1.x - P0.x);
            float b = (a * P0.x) - P0.y;

            if ((a * P.x) - P.y - b == 0) return true;
            return false;
        }

        /// <summary>
        /// Keeps a margin of 5 vertices from every side of the zone: with a side of 80, coordinates
        /// 5 to 74 are valid. Only the neighbour point is checked.
        /// </summary>
        public bool PointValid(Vector2 currentPoint, Vector2 nPoint)
        {
            bool valid = true;
            valid = nPoint.x >= 5 & nPoint.y >= 5;

            valid = valid & nPoint.x < _verticesPerMeshZoneSide - 5 & nPoint.y < _verticesPerMeshZoneSide - 5;
            return valid;
        }

        /// <summary>
        /// Rounds a tile-local position to the nearest vertex, then turns it into zone coordinates
        /// with the z index first. Example with squareSize 1, 20 vertices and 4 tiles: (3.2, 0,
        /// 7.6) in tile 5 gives hitPoint 3 * 20 + 8 = 68, so col 3 and row 8, and the result is (19
        /// + 8, 19 + 3) = (27, 22).
        /// </summary>
        private Vector2 LocalToLogicPosition(int mesh_ID, Vector3 relativePoint)
        {
            int hitPoint = Mathf.RoundToInt(relativePoint.x / _squareSize) * _verticesPerTileSide + Mathf.RoundToInt((relativePoint.z / _squareSize));
            int col = hitPoint / _verticesPerTileSide;
            int row = hitPoint % _verticesPerTileSide;

            int meshrow = mesh_ID / _numOfTiles;
            int meshcol = mesh_ID % _numOfTiles;

            return new Vector2((meshcol * _verticesPerTileSide) + row - meshcol, (meshrow * _verticesPerTileSide) + col - meshrow);
        }

        /// <summary>
        /// Swaps the axes because the first array index runs along world z: point (10, 4) with
        /// squareSize 1 becomes (4, 0, 10) plus the zone position. The height is not included.
        /// </summary>
        private Vector3 InternalPos2WorldPos(Vector2 tPoint2)
        {
            Vector3 retValue = Vector3.zero;
            float y = tPoint2.y * _squareSize;
            float x = tPoint2.x * _squareSize;
            retValue.Set(y, 0, x);
            retValue += transform.position;
            return retValue;
        }

        /// <summary>
        /// Divides by _verticesPerTileSide, not the overlapped stride, and takes the row from the
        /// second coordinate. Example with 20 vertices and 4 tiles: (43, 25) gives row 1, col 2, so
        /// tile 6.
        /// </summary>
        private int GetPointMeshID(Vector2 pPoint)
        {
            float row = pPoint.y / _verticesPerTileSide;
            float col = pPoint.x / _verticesPerTileSide;

            int x = Mathf.FloorToInt(row) * _numOfTiles;
            int y = Mathf.FloorToInt(col);

            return x + y;
        }

        /// <summary>
        /// Maps vertex 0 to the zone side minus 1 onto pixel 0 to width, using the width for both
        /// axes. Example: width 256 and side 80 gives a scale of 256 / 79, about 3.24, so vertex 40
        /// reads pixel 130. Returns the pixel's grayscale value.
        /// </summary>
        private float GetPixelProportional(int x, int y, Texture2D tex)
        {
            int texrelation = _verticesPerMeshZoneSide - 1;
            float numpixsXtexX = (float)tex.width / (float)(texrelation);
            float xProportional = (numpixsXtexX) * x;
            float yProportional = (numpixsXtexX) * y;
            return tex.GetPixel(Mathf.RoundToInt(xProportional), Mathf.RoundToInt(yProportional)).grayscale;
        }

        /// <summary>
        /// For every vertex it casts a ray down from 100 units above the zone against the
        /// "P_Ground" layer and stores the hit height relative to this transform. The result goes
        /// to [j, i] because the first index runs along world z. Each hit tile is forced to
        /// rebuild; vertices with no hit keep their height.
        /// </summary>
        private void Adaptate()
        {
            Vector3 initOrigin = Vector3.zero;
            for (int i = 0; i < _verticesPerMeshZoneSide; i++)
            {
                for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                {
                    initOrigin = new Vector3(i * _squareSize, -0.01f, j * _squareSize) + transform.position + Vector3.up * 100;
                    if (Physics.Raycast(initOrigin, Vector3.down, out _hit, 1000.0f, 1 << LayerMask.NameToLayer("P_Ground")))
                    {
                        // Draws a red one-unit line upward from the hit point for the scene view.
                        Debug.DrawLine(_hit.point, _hit.point - Vector3.down, Color.red);
                        _vertexArray[j, i] = _hit.point.y - transform.position.y;

                        int meshIendex = GetPointMeshID(new Vector2(j, i));
                        _arrayMesh[meshIendex].visualFrame = 1;
                        _arrayMesh[meshIendex].dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Polls the inspector toggles once per frame and clears each one after acting, so each
        /// toggle runs its action once.
        /// </summary>
        private void Update()
        {
            if (m_adaptate)
            {
                Adaptate();
                m_adaptate = false;
            }

            if (m_save)
            {
                Save_Height();
                m_save = false;
            }
        }
    }
}
