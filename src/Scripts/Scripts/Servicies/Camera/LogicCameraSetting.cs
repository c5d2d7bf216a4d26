/*
 * Holds one camera configuration asset: field of view, camera count, optional audio source
 * position, culling distances, and a list of camera layers, each with its own camera count,
 * override positions and tag. The two effects properties scan that list for the first entry whose
 * layer type is LAYER_ENVIRONMENT and report its index or camera count, giving -1 when none
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public class LogicCameraSetting : ScriptableObject
    {
        public string Id;
        public LOGIC_CAMERAS CameraType;

        [Range(20,180)]
        public int FieldOfView = 180;

        [Range(1,4)]
        public int NumberOfCameras = 3;

        public bool IncludeAudioSource = false;

        public ScreenConfiguration.ScreenPosition AudioSourcePosition = ScreenConfiguration.ScreenPosition.Main;

        public List<CullingDistance> DistancesToUse = new List<CullingDistance>();
        
        public List<CameraLayerNumberCameras> CameraLayersWithNumber = new List<CameraLayerNumberCameras>();
        
        // Positions to use with this setting         
        public List<ScreenConfiguration.ScreenPosition> PositionsToUse = new List<ScreenConfiguration.ScreenPosition>();

        /// <summary>
        /// Serializable so Unity can show and store these entries inside the asset's list.
        /// </summary>
        [Serializable]
        public struct CameraLayerNumberCameras
        {
            public LogicCameraLayer layer;
            public int numberOfCameras;
            public List<ScreenConfiguration.ScreenPosition> positionsToOverride;
            public string tag;
        }

        public int EffectsLayerIndex
        {
            get
            {
                if (CameraLayersWithNumber.Count == 0)
                    return -1;
                
                for (int i = 0; i < CameraLayersWithNumber.Count; i++)
                {
                    // Each entry's layer must be assigned, or reading LayerType throws before a
                    // match is found; with environment layers at positions 1 and 3, the first one
                    // wins and the result is 1.
                    if (CameraLayersWithNumber[i].layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        public int EffectsLayerNumberOfCameras
        {
            get
            {
                for (int i = 0; i < CameraLayersWithNumber.Count; i++)
                {
                    if (CameraLayersWithNumber[i].layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT)
                    {
                        return CameraLayersWithNumber[i].numberOfCameras;
                    }
                }
                // An empty list also ends here, so -1 means no environment entry, as in
                // EffectsLayerIndex.
                return -1;
            }
        }

        public override string ToString()
        {
            return string.Format("[LogicCameraSetting: Id={0}, FieldOfView={1}]", Id, FieldOfView);
        }
    }

}
