using System.Collections.Generic;
using Core.CullingSystem.Behaviours;
using UnityEngine;

// The project's culling manager (Resources prefab "CullingManager", started by CullingService): while running, shows
// each culled object of the scene only while some enabled culling camera is within the distance of its level of
// detail. With debug on it logs each change.
namespace Core.CullingSystem
{
    public class CullingManager : MonoBehaviour
    {
        public bool debug;

        private readonly List<BaseCullingBehaviour> behaviours = new List<BaseCullingBehaviour>();
        private CullingCamera[] cameras = new CullingCamera[0];
        private bool running;

        public void InitializeCulling()
        {
            behaviours.Clear();
            behaviours.AddRange(FindObjectsOfType<BaseCullingBehaviour>());
            RestartCullingCameras();
            running = true;
        }

        public void RestartCullingCameras()
        {
            cameras = FindObjectsOfType<CullingCamera>();
        }

        public void FinalizeCulling()
        {
            running = false;
            foreach (BaseCullingBehaviour behaviour in behaviours)
            {
                if (behaviour != null)
                    behaviour.SetVisible(true);
            }
            behaviours.Clear();
        }

        private void Update()
        {
            if (!running)
                return;

            foreach (BaseCullingBehaviour behaviour in behaviours)
            {
                if (behaviour == null)
                    continue;

                bool visible = false;
                Vector3 position = behaviour.transform.position;
                foreach (CullingCamera cullingCamera in cameras)
                {
                    if (cullingCamera == null || !cullingCamera.isActiveAndEnabled)
                        continue;
                    float distance = cullingCamera.GetDistance(behaviour.lodLevel);
                    if ((cullingCamera.transform.position - position).sqrMagnitude <= distance * distance)
                    {
                        visible = true;
                        break;
                    }
                }

                if (debug && visible != behaviour.IsVisible)
                    Debug.Log(string.Format("Culling: {0} {1}", behaviour.name, visible ? "shown" : "hidden"));
                behaviour.SetVisible(visible);
            }
        }
    }
}
