/*
 * Provides a debug panel for the scene's culling system. DoStart finds the CullingManager and
 * every CullingCamera, then groups all BaseCullingBehaviour instances by their concrete type name
 * for the count list. PrintWindow offers the manager's debug toggle, a refresh delay that Apply
 * pushes to reflection-probe behaviours, and per-LOD culling distances. Those distances are read
 * from and written to the first culling camera only; Restart Distances copies them to every camera
 * before asking the manager to restart the cameras.
 */
using System;
using System.Collections.Generic;
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CullingWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400, 700);

        private Vector2 scroll = Vector2.zero;
        private Vector2 scroll2 = Vector2.zero;

        private CullingManager cullingManager;
        /// <summary>
        /// The key is the full type name of each behaviour and the value lists its instances; only
        /// the counts are shown.
        /// </summary>
        private Dictionary<string, List<BaseCullingBehaviour>> cullingBehaviours = new Dictionary<string, List<BaseCullingBehaviour>>();

        private CullingCamera[] cullingCameras;
        /// <summary>
        /// The typed delay reaches the behaviours only when Apply is pressed.
        /// </summary>
        private float delayTime = 0.5f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            cullingManager = FindObjectOfType<CullingManager>();
            cullingCameras = FindObjectsOfType<CullingCamera>();
            RefreshBehaviours();
        }

        private void RefreshBehaviours()
        {
            // Clearing first makes Refresh replace the counts instead of adding to them.
            cullingBehaviours.Clear();
            BaseCullingBehaviour[] behaviours = FindObjectsOfType<BaseCullingBehaviour>();
            foreach (BaseCullingBehaviour b in behaviours)
            {
                // The first instance of a type creates that type's list.
                if (!cullingBehaviours.ContainsKey(b.GetType().ToString()))
                    cullingBehaviours[b.GetType().ToString()] = new List<BaseCullingBehaviour>();
                cullingBehaviours[b.GetType().ToString()].Add(b);
            }
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            // The horizontal group opened above is closed before the early return so layout stays
            // balanced.
            if (cullingManager == null)
            {
                GUILayout.Label("Culling Manager or Scenery Data Not Found");
                GUILayout.EndHorizontal();
                return;
            }

            cullingManager.debug = GUILayout.Toggle(cullingManager.debug, "Debug");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Reflection Refresh Delay: ");
            float parsedDelay;
            // Text that fails to parse leaves delayTime at its previous value.
            if (Single.TryParse(GUILayout.TextField(delayTime.ToString()), out parsedDelay))
                delayTime = parsedDelay;
            if (GUILayout.Button("Apply"))
                ApplyDelay();
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);
            PrintCullingDistances();
            GUILayout.EndScrollView();
            PrintCullingTypes();
        }

        private void ApplyDelay()
        {
            // The search runs at Apply time, so behaviours created after DoStart are also updated.
            foreach (ReflectionProbeCullingBehaviour reflectionCulling in FindObjectsOfType<ReflectionProbeCullingBehaviour>())
            {
                reflectionCulling.refreshDelay = delayTime;
            }
        }

        private void PrintCullingDistances()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Culling Distances for this Scene");
            GUILayout.EndHorizontal();
            // Each level, cast to int, is used directly as an index into cullingDistances, so
            // every level except Invalid must map to a valid slot.
            foreach (LodLevel l in EnumUtils.GetValues<LodLevel>())
            {
                if(l == LodLevel.Invalid)
                    continue;
                
                GUILayout.BeginHorizontal();
                GUILayout.Label(l.ToString());

                float parsedDistance;
                // Edits change only the first camera's distances; the other cameras get them when
                // Restart Distances runs CopyValues.
                if (Single.TryParse(GUILayout.TextField(cullingCameras[0].cullingDistanceScriptable.cullingDistances[(int)l].ToString()), out parsedDistance))
                    cullingCameras[0].cullingDistanceScriptable.cullingDistances[(int)l] = parsedDistance;
                GUILayout.EndHorizontal();
            }
            
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Restart Distances"))
            {
                // The copy happens before the restart so every camera restarts with the same
                // distances.
                CopyValues();
                cullingManager.RestartCullingCameras();
            }

            GUILayout.EndHorizontal();
        }

        private void PrintCullingTypes()
        {
            scroll2 = GUILayout.BeginScrollView(scroll2);
            foreach (string key in cullingBehaviours.Keys)
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                // The namespace is stripped for display, so "Core.CullingSystem.Behaviours.X" is
                // shown as "X".
                GUILayout.Label(String.Format("{0}: {1}", key.Replace("Core.CullingSystem.Behaviours.", ""), cullingBehaviours[key].Count));
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            if (GUILayout.Button("Refresh"))
                RefreshBehaviours();
        }

        private void CopyValues()
        {
            for (int i = 0; i < cullingCameras.Length; i++)
            {
                // The inner bound is the first camera's array length, and each camera's entry j is
                // overwritten with the first camera's entry j.
                for (int j = 0; j < cullingCameras[0].cullingDistanceScriptable.cullingDistances.Length; j++)
                {
                    cullingCameras[i].cullingDistanceScriptable.cullingDistances[j] = cullingCameras[0].cullingDistanceScriptable.cullingDistances[j];
                }
            }
        }
    }
}
