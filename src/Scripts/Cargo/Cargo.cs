/*
 * Abstract MonoBehaviour base for the cargo kinds. It holds lateral, vertical and longitudinal
 * load positions, each Middle, Superior or Inferior, plus a load-changing flag and the
 * OnLoadChanged event. It also nests the serializable Settings used to configure a cargo.
 * Subclasses implement mass, payload, fill-level and load operations, and IsFull and IsEmpty are
 * derived from GetFillLevel.
 */
using System;
using UnityEngine;

namespace VehicleDynamics {
    public abstract partial class Cargo : MonoBehaviour {

        /// <summary>
        /// Used as the DOTween duration by BaseSolidCargo, so it is measured in seconds.
        /// </summary>
        protected const float LOAD_CHANGING_TIME = 2f;
        
        // ----------------------------------------------------------------------
        // Abstract/Virtual Implementation
        // ----------------------------------------------------------------------
        
        public abstract void Init();
        public abstract void ApplySettings(Cargo.Settings settings);

        /// <summary>
        /// By default repositioning does nothing; subclasses may override it.
        /// </summary>
        public virtual void Reposition(Vector3 position, Quaternion rotation) { }
        public abstract void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal);
        public abstract void SetFillLevel(float newFillLevel);
        public abstract float GetFillLevel();
        public abstract void EmptySuddenly();

        /// <summary>
        /// All three positions start at Middle, which gives a new cargo a zero offset.
        /// </summary>
        private LoadPosition lateralPosition = LoadPosition.Middle;
        private LoadPosition verticalPosition = LoadPosition.Middle;
        private LoadPosition longitudinalPosition = LoadPosition.Middle;
        
        // ----------------------------------------------------------------------
        // Properties
        // ----------------------------------------------------------------------
        
        public abstract Type CargoType { get; }
        public abstract float Payload { get; }
        /// <summary>
        /// Write-only property: assigning to it replaces the payload.
        /// </summary>
        public abstract float SetPayload { set; }
        public LoadPosition LateralPosition {
            get { return lateralPosition; }
            // The protected setter makes outside code go through the Set*Position methods, which
            // subclasses may animate.
            protected set { lateralPosition = value; }
        }

        /// <summary>
        /// The base version ignores the request; BaseSolidCargo overrides it to tween the cargo.
        /// </summary>
        public virtual void SetLateralPosition(LoadPosition newPos) {
        }
        
        public LoadPosition VerticalPosition {
            get { return verticalPosition; }
            protected set { verticalPosition = value; }
        }

        public virtual void SetVerticalPosition(LoadPosition newPos) {
        }

        public LoadPosition LongitudinalPosition {
            get { return longitudinalPosition; }
            protected set { longitudinalPosition = value; }
        }

        public abstract float Mass { get; } 
        public abstract Rigidbody CargoBody { get; }
        
        public virtual void SetLongitudinalPosition(LoadPosition newPos) {
        }
        
        public bool IsFull() {
            // Mathf.Approximately allows float rounding, so a fill level left a tiny epsilon short
            // of 1 after a tween still counts as full.
            return Mathf.Approximately(GetFillLevel(), 1f);
        }
        
        public bool IsEmpty() {
            return Mathf.Approximately(GetFillLevel(), 0f);
        }
        
        /// <summary>
        /// Set by subclasses while a load change is in progress.
        /// </summary>
        public bool IsLoadChanging { get; protected set; }

        /// <summary>
        /// Viscosity is fixed at Low unless a subclass overrides both members.
        /// </summary>
        public virtual ViscosityMode Viscosity { get { return ViscosityMode.Low; } }
        public virtual void SetViscosity(ViscosityMode vM) { /* Do nothing */ }
        
        // ----------------------------------------------------------------------
        // Events
        // ----------------------------------------------------------------------
        
        public event Action OnLoadChanged;
        
        protected void FireOnLoadChanged() {
            // The null check covers the case with no subscribers; handlers run synchronously on
            // the caller's thread.
            if (OnLoadChanged != null) OnLoadChanged();
        }
        
        // ----------------------------------------------------------------------
        // Enums
        // ----------------------------------------------------------------------
        
        public enum Type {
            Vehicle, Liquid, Bucket
        }

        public enum LoadPosition {
            /// <summary>
            /// In BaseSolidCargo, Middle adds no offset, while Superior and Inferior pick the y and
            /// x parts of an axis range.
            /// </summary>
            Middle, Superior, Inferior
        }

        public enum ViscosityMode {
            Low, Medium, High
        }
        
        // ----------------------------------------------------------------------
        // Serializable data structure
        // ----------------------------------------------------------------------
        
        [Serializable]
        public partial class Settings {

            /// <summary>
            /// Serialized configuration read by ApplySettings and passed to
            /// CargoManager.Reconfigure.
            /// </summary>
            public bool hasCargo;
            public Type type;
            public float payload;
            
            public Vector2 length;
            public Vector2 width;
            public Vector2 height;

            /// <summary>
            /// The default middle is zero and each range is (1,1), which places both Superior and
            /// Inferior one unit along each axis.
            /// </summary>
            public Settings() {
                middle = Vector3.zero;
                length = Vector2.one;
                width = Vector2.one;
                height = Vector2.one;
            }
        }
    }
}
