using System.Collections;
using UnityEngine;

namespace Assets.tellador.platform.DeformableMeshes
{
    /// <summary>
    /// Level of detail of a deformable ground zone: every checkRate seconds each tile shows its high resolution mesh
    /// when an active camera is within lodDistance of the tile's centre, and its smoothed low resolution mesh beyond.
    /// </summary>
    public class DeformableMeshLODController : MonoBehaviour
    {
        [Tooltip("Distancia a la camara a partir de la cual las tiles muestran su malla de baja resolucion")]
        public float lodDistance = 60f;

        [Tooltip("Cada cuantos segundos se comprueba la distancia de las tiles a la camara")]
        public float checkRate = 0.5f;

        private TellaDor.Services.DeformableMeshZone _zone;

        public void Setup(TellaDor.Services.DeformableMeshZone zone)
        {
            _zone = zone;
        }

        public void InitLOD()
        {
            StopAllCoroutines();
            StartCoroutine(UpdateLOD());
        }

        private IEnumerator UpdateLOD()
        {
            while (_zone != null && _zone.ArrayMesh != null)
            {
                Camera[] cameras = Camera.allCameras;
                if (cameras.Length > 0)
                {
                    float halfTile = _zone.TileSideSize * 0.5f;
                    foreach (MeshController tile in _zone.ArrayMesh)
                    {
                        if (tile == null || tile.HighResMeshFilter == null || tile.LowResMeshFilter == null)
                            continue;
                        Vector3 centre = tile.transform.position + new Vector3(halfTile, 0f, halfTile);
                        bool near = false;
                        foreach (Camera camera in cameras)
                            near |= (camera.transform.position - centre).magnitude <= lodDistance;
                        if (tile.HighResMeshFilter.gameObject.activeSelf != near)
                            tile.HighResMeshFilter.gameObject.SetActive(near);
                        if (tile.LowResMeshFilter.gameObject.activeSelf == near)
                            tile.LowResMeshFilter.gameObject.SetActive(!near);
                    }
                }
                yield return new WaitForSeconds(checkRate);
            }
        }
    }

    /// <summary>Gives a deformable ground zone its level-of-detail controller.</summary>
    public class DeformableMeshLODFactory
    {
        public DeformableMeshLODController Create(TellaDor.Services.DeformableMeshZone zone)
        {
            DeformableMeshLODController controller = zone.GetComponent<DeformableMeshLODController>();
            if (controller == null)
                controller = zone.gameObject.AddComponent<DeformableMeshLODController>();
            controller.Setup(zone);
            return controller;
        }
    }
}
