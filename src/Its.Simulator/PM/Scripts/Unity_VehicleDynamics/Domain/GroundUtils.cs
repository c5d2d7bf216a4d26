/*
 * Makes copies of ground material definitions. Copy for GroundMaterial builds a new instance. It
 * copies grip, drag, physic material and surface type, and looks up the marks renderer and
 * particle emitter again among an optional parent's children by object name. CopyTo for
 * GroundMaterial assigns the same component references to an existing instance.
 * ExtendedGroundMaterial copies go through CopyTo, which gives the destination its own new weather
 * list and entries.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public static class GroundUtils
    {
        public static GroundMaterial Copy(GroundMaterial original, Transform parent = null)
        {
            GroundMaterial copy = new GroundMaterial();
            copy.grip = original.grip;
            copy.drag = original.drag;
            // With a parent, the copy points at the parent's same-named component, or null if none
            // exists; without one it keeps the original reference.
            copy.marksRenderer = GetEquivalentComponent<VPGroundMarksRenderer>(original.marksRenderer, parent);
            copy.particleEmitter = GetEquivalentComponent<VPGroundParticleEmitter>(original.particleEmitter, parent);
            copy.physicMaterial = original.physicMaterial;
            copy.surfaceType = original.surfaceType;
            return copy;
        }

        public static void CopyTo(GroundMaterial origin, GroundMaterial destination)
        {
            destination.grip = origin.grip;
            destination.drag = origin.drag;
            destination.marksRenderer = origin.marksRenderer;
            destination.particleEmitter = origin.particleEmitter;
            destination.physicMaterial = origin.physicMaterial;
            destination.surfaceType = origin.surfaceType;
        }

        /// <summary>
        /// A null component gives null and a null parent returns the component unchanged. Otherwise
        /// the search includes inactive children, returns the first one whose name matches, and
        /// returns null if none does.
        /// </summary>
        private static T GetEquivalentComponent<T>(T component, Transform parent) where T : Component
        {
            if (component == null)
                return null;
            if (parent == null) return component;
            var components = parent.GetComponentsInChildren<T>(true);
            foreach (var componentinChild in components)
            {
                if (componentinChild.name == component.name)
                    return componentinChild;
            }
            return null;
        }

        public static ExtendedGroundMaterial Copy(ExtendedGroundMaterial original)
        {
            ExtendedGroundMaterial copy = new ExtendedGroundMaterial();
            CopyTo(original, copy);
            return copy;
        }

        public static void CopyTo(ExtendedGroundMaterial origin, ExtendedGroundMaterial destination)
        {
            destination.name = origin.name;
            destination.physicMaterial = origin.physicMaterial;
            destination.rough = origin.rough;
            // The list is replaced, not cleared, so the destination never shares the origin's list
            // or entries and any earlier destination entries are dropped.
            destination.weathers = new System.Collections.Generic.List<WeatherGroundMaterialData>();
            foreach (var weather in origin.weathers)
            {
                WeatherGroundMaterialData copyWeather = new WeatherGroundMaterialData();
                copyWeather.drag = weather.drag;
                copyWeather.grip = weather.grip;
                copyWeather.weather = weather.weather;
                destination.weathers.Add(copyWeather);
            }
        }
    }
}
