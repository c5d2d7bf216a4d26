/*
 * Plays collision sounds at the contact point of each vehicle collision raised by the rigidbody's
 * OnVehicleCollision. InitManager must build the material dictionary first, because the default
 * material is looked up in it. It then picks the default from the exercise CHARGE_TYPE, sets it on
 * the vehicle model, subscribes, creates a pivot GameObject and builds a mask of ground layers.
 * Contacts with those layers are ignored. Other contacts move the pivot to the contact point, set
 * a material switch from the collider's MultiTag tags, and pick an event from the collision type
 * and speed. FinalizeManager unsubscribes and drops the dictionary.
 */
using Perception;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleCollisionAudioManager : BaseAudioManager
    {
        private enum CollisionMaterial { Metal, Wood, Concrete, Meat, Plastic, None }

        #region Privates

        /// <summary>
        /// Replaced in SetDefaultCollisionMaterial from the exercise parameters.
        /// </summary>
        private CollisionMaterial defaultCollisionMaterial = CollisionMaterial.Metal;

        private PlayingAudioId collisionEvent = null;
        #endregion

        #region Managers

        [Inject] 
        private IVehicleService vehicleService;

        [Inject] 
        private IContextService context;

        private Dictionary<CollisionMaterial, AudioGroupID> collisionsAudioMaterials;

        /// <summary>
        /// A single pivot is reused; it is moved to each contact point so that the sound is emitted
        /// there.
        /// </summary>
        private GameObject collisionSoundPivot;
        /// <summary>
        /// Holds one bit per ground layer, filled in InitManager.
        /// </summary>
        LayerMask layerMask = 0;

        protected override void InitManager()
        {
            InitMaterialsDict();

            SetDefaultCollisionMaterial();

            SetSwitch(DefaultCollisionMaterial(), vehicleService.MainVehicle.Model3D);

            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;

            collisionSoundPivot = new GameObject("Collision Sound Pivot");

            layerMask = (1 << LayerMask.NameToLayer("P_Ground"));
            layerMask |=
                (1 << LayerMask.NameToLayer("P_SandTerrain"))
                | (1 << LayerMask.NameToLayer("P_GroundTerrain"));
        }

        private void OnCollisionDetected(CollisionData colData)
        {
            // Collisions without a last contacted collider produce no sound.
            if (!ObjectUtil.IsNotNull(colData.LastContactedCollider))
                return;

            if (!IsValidCollision(colData))
                return;

            collisionSoundPivot.transform.position = colData.ContactPoint;

            SetSwitch(SwitchToSet(colData), collisionSoundPivot);

            // Hard collisions always play Collision_Hard; other collisions play Collision_Low
            // below 20 km/h, so 19.9 is low and 20 is mid.
            if (colData.Type == CollisionData.CollisionType.Hard)
                collisionEvent = PlayEvent(AudioConstants.Event.Collision_Hard, collisionSoundPivot);
            else if (colData.SpeedInKmPerHour < 20)
                collisionEvent = PlayEvent(AudioConstants.Event.Collision_Low, collisionSoundPivot);
            else
                collisionEvent = PlayEvent(AudioConstants.Event.Collision_Mid, collisionSoundPivot);
        }

        private bool IsValidCollision(CollisionData colData)
        {
            // True when the collider's layer bit is not in the mask; a collider on P_Ground has
            // its bit set, the AND equals the bit, and the collision is rejected.
            return (layerMask.value &
                    (1 << colData.LastContactedCollider.gameObject.layer)) !=
                   (1 << colData.LastContactedCollider.gameObject.layer);
        }

        /// <summary>
        /// The first matching tag in the order Wood, Metal, Concrete, Meat, Plastic wins, so a
        /// collider tagged both wood and metal sounds as wood; with no MultiTag or no matching tag,
        /// the default is used.
        /// </summary>
        private AudioGroupID SwitchToSet(CollisionData colData)
        {
            AudioGroupID collisionMaterial = DefaultCollisionMaterial();

            var multiTag = colData.LastContactedCollider.GetComponent<MultiTag>();

            if (ObjectUtil.IsNotNull(multiTag))
            {
                if (multiTag.ContainsTag(Tags.Wood_Collider))
                    collisionMaterial = collisionsAudioMaterials[CollisionMaterial.Wood];
                else if (multiTag.ContainsTag(Tags.Metal_Collider))
                    collisionMaterial = collisionsAudioMaterials[CollisionMaterial.Metal];
                else if (multiTag.ContainsTag(Tags.Concrete_Collider))
                    collisionMaterial = collisionsAudioMaterials[CollisionMaterial.Concrete];
                else if (multiTag.ContainsTag(Tags.Meat_Collider))
                    collisionMaterial = collisionsAudioMaterials[CollisionMaterial.Meat];
                else if (multiTag.ContainsTag(Tags.Plastic_Collider))
                    collisionMaterial = collisionsAudioMaterials[CollisionMaterial.Plastic];
            }

            return collisionMaterial;
        }

        protected override void FinalizeManager()
        {
            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
            StopEvent(ref collisionEvent);

            // The null-conditional lets this run even if InitManager never built the dictionary.
            collisionsAudioMaterials?.Clear();
            collisionsAudioMaterials = null;
        }

        #endregion

        private void SetDefaultCollisionMaterial()
        {
            defaultCollisionMaterial = CollisionMaterial.Metal;
            string chargeType = string.Empty;

            // If the key is missing, chargeType does not equal INDIVISIBLE_SOLID and the default
            // stays Metal.
            context.OriginalExerciseParameteres.TryGetValue("CHARGE_TYPE", out chargeType);

            if (chargeType == "INDIVISIBLE_SOLID")
                defaultCollisionMaterial = CollisionMaterial.Wood;
        }

        private AudioGroupID DefaultCollisionMaterial()
        {
            // Throws KeyNotFoundException if InitMaterialsDict has not run yet.
            return collisionsAudioMaterials[defaultCollisionMaterial];
        }

        private void InitMaterialsDict()
        {
            collisionsAudioMaterials = new Dictionary<CollisionMaterial, AudioGroupID>();
            collisionsAudioMaterials.Add(CollisionMaterial.Metal, AudioConstants.Switch.Collisions_Materials_Metal);
            collisionsAudioMaterials.Add(CollisionMaterial.Wood, AudioConstants.Switch.Collisions_Materials_Wood);
            collisionsAudioMaterials.Add(CollisionMaterial.Concrete, AudioConstants.Switch.Collisions_Materials_Concrete);
            collisionsAudioMaterials.Add(CollisionMaterial.Meat, AudioConstants.Switch.Collisions_Materials_Meat);
            collisionsAudioMaterials.Add(CollisionMaterial.Plastic, AudioConstants.Switch.Collisions_Materials_Plastic);
            collisionsAudioMaterials.Add(CollisionMaterial.None, AudioConstants.Switch.Collisions_Materials_No_Material);
        }
    }
}
