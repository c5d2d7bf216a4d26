/*
 * A BaseInput whose module list is a polymorphic BaseInputModule array edited in the inspector.
 * Unity's serialization callbacks hand the object to Odin's UnitySerializationUtility, which
 * stores the modules in serializationData, and GetInputModules returns the array.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [ShowOdinSerializedPropertiesInInspector]
    public class ConfigurableInput : BaseInput , ISerializationCallbackReceiver, ISupportsPrefabSerialization
    {
        [SerializeField]
        private BaseInputModule[] inputModules;
        [SerializeField, HideInInspector]
        private SerializationData serializationData;

        protected override BaseInputModule[] GetInputModules()
        {
            return inputModules;
        }

        SerializationData ISupportsPrefabSerialization.SerializationData
        {
            get { return this.serializationData; }
            set { this.serializationData = value; }
        }

        /// <summary>
        /// Restores inputModules from serializationData after Unity loads the object.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            UnitySerializationUtility.DeserializeUnityObject(this, ref this.serializationData);
        }

        /// <summary>
        /// Writes inputModules into serializationData before Unity saves the object.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            UnitySerializationUtility.SerializeUnityObject(this, ref this.serializationData);
        }
    }
}
