/*
 * Unity asset that holds a list of named camera setting sets for the rearview. Each set gives a
 * culling mask, a field of view, near and far clip distances, an FPS range, and two per-layer
 * cull-distance tables, one for normal and one for low visibility. Values are authored in the
 * inspector and exposed read-only through properties.
 */
using System.Collections.Generic;
using Core.CullingSystem;
using UnityEngine;

namespace TellaDor.Services
{
    [System.Serializable]
    public class RearviewConfiguration : ScriptableObject
    {
        /// <summary>
        /// Serializable so that Unity shows and saves each set inside the asset's list.
        /// </summary>
        [System.Serializable]
        public class Sets
        {
            [Tooltip("Intensidad del ambiente de marmoset")] [SerializeField]
            private string _configurationId = "NewSet";

            [Tooltip("Intensidad del ambiente de marmoset")] [SerializeField]
            private LayerMask _cullingMask;

            /// <summary>
            /// The attribute only shapes the inspector field to 1–179; nothing in this class clamps
            /// the stored value.
            /// </summary>
            [Range(1, 179)] [Tooltip("Intensidad del ambiente de marmoset")] [SerializeField]
            private int _FOV;

            [Tooltip("Intensidad del ambiente de marmoset")] [SerializeField]
            private float _near;

            [Tooltip("Intensidad del ambiente de marmoset")] [SerializeField]
            private float _far;

            [Tooltip("Mínimos FPS exigidos. Valor recomendado = 18")] [SerializeField]
            private int _minFPSRequired;

            [Tooltip("Máximos FPS exigidos. Valor recomendado = 30")] [SerializeField]
            private int _maxFPSRequired;

            [Tooltip("Cull Distances por capa")] [SerializeField]
            private LogicCameraLayerCullDistances _cullDistances;

            [Tooltip("Low Visibility Cull Distances por capa")] [SerializeField]
            private LogicCameraLayerCullDistances _lowVisibilitycullDistances;

            public string ConfigurationId
            {
                get { return _configurationId; }
            }

            /// <summary>
            /// LayerMask converts to its bitmask int, where bit n stands for layer n; a mask with
            /// layers 0 and 3 selected gives 9.
            /// </summary>
            public int CullingMask
            {
                get { return _cullingMask;}
            }

            public int Fov
            {
                get { return _FOV; }
            }

            public float Near
            {
                get { return _near; }
            }

            public float Far
            {
                get { return _far; }
            }

            public int MinFpsRequired
            {
                get { return _minFPSRequired; }
            }

            public int MaxFpsRequired
            {
                get { return _maxFPSRequired; }
            }

            public LogicCameraLayerCullDistances CullDistances
            {
                get { return _cullDistances; }
            }

            public LogicCameraLayerCullDistances LowVisibilitycullDistances
            {
                get { return _lowVisibilitycullDistances; }
            }
        }

        /// <summary>
        /// Starts empty; the 1 is only the initial capacity.
        /// </summary>
        [SerializeField] private List<Sets> _setsRearviews = new List<Sets>(1);

        /// <summary>
        /// Returns the list itself, so callers that add or remove sets change the asset's data.
        /// </summary>
        public List<Sets> SetsRearviews
        {
            get { return _setsRearviews; }
        }
    }
}
