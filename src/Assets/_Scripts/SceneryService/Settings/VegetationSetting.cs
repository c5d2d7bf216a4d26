/*
 * A scenery setting asset for vegetation, holding a base package, stored vegetation, densities and
 * draw distances for simulation and VR, plus a serialized map from intensity level to a float. The
 * constructor gives the map one entry per TIntensity name, valued 0. Keys compare by intensity
 * alone, so each level can appear only once.
 */
using Assets.tellador.CommonTools.Utils;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    [CreateAssetMenu(fileName = "VegetationSetting.asset", menuName = "Vegetation Setting", order = 2000)]
    public class VegetationSetting : ScenerySetting
    {
        public TVegetation VegetationBasePackage;
        public PersistentVegetationStoragePackage PersistentVegetation;
        public VegetationDensity simulationDensity, vrDensity;
        public float extraDistanceForFullBeamLights;
        public VegetationDistance simulationDistance, vrDistance;
        public VegetationDistance simulationLowVisibilityDistance, vrLowVisibilityDistance;

        [Serializable]
        public struct VegetationDensity
        {
            public float plantDensity;
            public float treeDensity;
            public float grassDensity;
        }
        [Serializable]
        public struct VegetationDistance
        {
            public float billboardDistance;
            public float treeDistance;
            public float vegetationDistance;
        }

        /// <summary>
        /// Serialized but hidden from the inspector; read through the Setting property.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        SerializeDictionary _setting = new SerializeDictionary();
        public SerializeDictionary<VegetationKey, float> Setting => _setting;

        [Serializable]
        public class SerializeDictionary : SerializeDictionary<VegetationKey, float>
        {
            /// <summary>
            /// Supplies the intensity-based comparer, so two different key objects with the same
            /// intensity count as the same key.
            /// </summary>
            public SerializeDictionary() : base(new VegetationKey.EqualityComparer())
            {
            }
        }

        [Serializable]
        public class VegetationKey
        {
            [SerializeField]
            string _id;

            [SerializeField]
            private bool _isExpanded;

            /// <summary>
            /// Keeps _id equal to the intensity's name, as ChangeKey does.
            /// </summary>
            public VegetationKey()
            {
                _intensity = TIntensity.NONE;
                _id = _intensity.ToString();
            }

            /// <summary>
            /// Field initializers run before constructor bodies, so the TIntensity constructor also
            /// starts from NONE and then calls ChangeKey.
            /// </summary>
            [SerializeField]
            private TIntensity _intensity = TIntensity.NONE;

            public VegetationKey(TIntensity daytime)
            {
                ChangeKey(daytime);
            }

            public string Id => _id;

            /// <summary>
            /// Setting Intensity directly leaves Id as it was; ChangeKey updates both.
            /// </summary>
            public TIntensity Intensity { get => _intensity; set => _intensity = value; }

            public bool IsExpanded { get => _isExpanded; set => _isExpanded = value; }

            public void ChangeKey(TIntensity value)
            {
                _id = value.ToString();
                _intensity = value;
            }

            public class EqualityComparer : IEqualityComparer<VegetationKey>
            {
                public bool Equals(VegetationKey x, VegetationKey y)
                {
                    // Same reference or equal intensity; Id and the expansion flag are not
                    // compared.
                    return ReferenceEquals(x, y) || x.Intensity == y.Intensity;
                }

                public int GetHashCode(VegetationKey obj)
                {
                    // Hash is the enum's integer value, matching Equals, which compares only
                    // intensity.
                    return (int)obj.Intensity;
                }
            }
        }

        public VegetationSetting()
        {
            FillValues();
        }

        private void FillValues()
        {
            // Each index is cast to TIntensity, which relies on the enum values being 0 to
            // count-1. For example, with four names it adds keys for values 0 to 3.
            Array vals = Enum.GetNames(typeof(TIntensity));
            for (int i = 0; i < vals.Length; i++)
            {
                TIntensity intensity = ((TIntensity)i);

                VegetationKey key = new VegetationKey(intensity);

                // Existing keys are skipped, so a value already in the map keeps its value.
                if (!Setting.ContainsKey(key))
                {
                    Setting.Add(key, 0);
                }
            }
        }
    }
}
