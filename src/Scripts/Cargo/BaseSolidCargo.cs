/*
 * Models cargo whose mass and offset from a middle point are eased to new targets over
 * LOAD_CHANGING_TIME with linear DOTween tweens. A load or position request records the three load
 * positions, computes the target local position and restarts both tweens. When the mass tween
 * completes, the load-changing flag is cleared and OnLoadChanged is raised. Subclasses supply
 * SetMass and decide what setting the mass does to the physics.
 */
using DG.Tweening;
using UnityEngine;

namespace VehicleDynamics {
    public abstract partial class BaseSolidCargo : Cargo {

        /// <summary>
        /// payload is the full-capacity mass and serves as the fill-level denominator, while mass
        /// is the current load.
        /// </summary>
        [Header("Mass Settings")]
        [SerializeField]
        protected float payload = 1000f;
        public float mass = 1000f;

        /// <summary>
        /// For each axis, x is the offset used for Inferior and y is the offset used for Superior.
        /// </summary>
        [SerializeField]
        protected Vector2 length = Vector2.one;
        [SerializeField]
        protected Vector2 width = Vector2.one;
        [SerializeField]
        protected Vector2 height = Vector2.one;
        
        /// <summary>
        /// Kept so that a new request can kill running tweens before starting new ones.
        /// </summary>
        private Tween moveCargoTween;
        private Tween changeMassTween;

        public abstract void SetMass(float m);
        
        public override float Payload {
            get { return payload; }
        }
        public override float SetPayload {
            set { payload = value; }
        }

        /// <summary>
        /// The geometry and payload change at once with no tween, and the current mass is left as
        /// it is.
        /// </summary>
        public override void ApplySettings(Settings settings) {
            payload = settings.payload;
            middle = settings.middle;
            width = settings.width;
            height = settings.height;
            length = settings.length;
            SetLocalPosition(GetNewLocalPosition());
        }

        /// <summary>
        /// For example, a mass of 500 with a payload of 1000 gives 0.5; a payload of 0 makes the
        /// float division return infinity or NaN.
        /// </summary>
        public override float GetFillLevel() {
            return mass / payload;
        }

        public override void SetFillLevel(float newFillLevel) {
            SetLoad(newFillLevel, LateralPosition, VerticalPosition, LongitudinalPosition);
        }

        public override void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal) {
            // For example, fill 0.25 with a payload of 1000 tweens the mass toward 250.
            var newMass = fillLevel * payload;
            ChangeSettingsSmoothy(newMass, lateral, vertical, longitudinal);
        }

        /// <summary>
        /// Sets the mass at once, bypassing the tweens and the OnLoadChanged event.
        /// </summary>
        public override void EmptySuddenly() {
            SetMass(0);
        }

        public override void SetLateralPosition(LoadPosition newPos) {
            // Passing the current Mass keeps the weight steady, so only the position animates.
            ChangeSettingsSmoothy(Mass, newPos, VerticalPosition, LongitudinalPosition);
        }

        public override void SetVerticalPosition(LoadPosition newPos) {
            ChangeSettingsSmoothy(Mass, LateralPosition, newPos, LongitudinalPosition);
        }

        public override void SetLongitudinalPosition(LoadPosition newPos) {
            ChangeSettingsSmoothy(Mass, LateralPosition, VerticalPosition, newPos);
        }

        protected void ChangeSettingsSmoothy(float newMass, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal) {
            IsLoadChanging = true;
            // The positions must be stored before GetNewLocalPosition runs, because it reads these
            // properties.
            LateralPosition = lateral;
            VerticalPosition = vertical;
            LongitudinalPosition = longitudinal;
            var newLocalPos = GetNewLocalPosition();
            DoTween(newMass, newLocalPos);
        }

        private void DoTween(float newMass, Vector3 newLocalPos) {
            // A killed tween's OnComplete does not run, so IsLoadChanging stays true until the
            // replacement mass tween finishes.
            if (moveCargoTween != null) moveCargoTween.Kill();
            if (changeMassTween != null) changeMassTween.Kill();

            moveCargoTween = 
                DOTween.To(() => LocalPosition, SetLocalPosition, newLocalPos, LOAD_CHANGING_TIME)
                    .SetEase(Ease.Linear);

            // Only the mass tween raises completion; both tweens share the same duration, so the
            // move finishes at the same time.
            changeMassTween = 
                DOTween.To(() => mass, SetMass, newMass, LOAD_CHANGING_TIME)
                    .SetEase(Ease.Linear)
                    .OnComplete(OnCompleteChangingLoad);
        }

        /// <summary>
        /// For example, with middle (0,1,0), LateralPosition Superior and width (-0.5,0.5), x
        /// becomes 0.5 while y and z stay unchanged for Middle.
        /// </summary>
        protected Vector3 GetNewLocalPosition() {
            var local = middle;
            local.x += GetDelta(LateralPosition, width);
            local.y += GetDelta(VerticalPosition, height);
            local.z += GetDelta(LongitudinalPosition, length);
            return local;
        }

        protected float GetDelta(LoadPosition pos, Vector2 delta) {
            if (pos == LoadPosition.Middle) return 0;
            if (pos == LoadPosition.Superior) return delta.y;
            
            // Inferior, and any value other than Middle or Superior, uses the x component.
            return delta.x;
        }
        
        protected void OnCompleteChangingLoad() {
            IsLoadChanging = false;
            FireOnLoadChanged();
        }
    }
}
