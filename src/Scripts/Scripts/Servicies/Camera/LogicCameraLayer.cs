using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace TellaDor.Services
{
    public class LogicCameraLayer : ScriptableObject
    {

        public string Id;
        public LOGIC_CAMERA_LAYER_TYPE LayerType;
		public CameraClearFlags ClearFlags;
		[Range(0.0f, 200.0f)]
		public float Near = 20.0f;

        [Range(0.0f, 10000.0f)]
        public float Far = 1000.0f;
        
        public float LowVisibilityFar = 1000.0f;
        
		public LayerMask LayersToRender;

		// Settings to use the culling distances of the current camera
        [Space]
        public LogicCameraLayerCullDistanceScriptable CullDistances;
        // Settings to use the culling distances when there's no visibility (fog)
        public LogicCameraLayerCullDistanceScriptable LowVisibilityCullDistances;

        public RenderingPath RenderingPath;

        public bool FlareLayer = false;

        public bool SMAA = false;
    }

}
