/*
 * Scenery asset holding one environment modifier per TModifiers value. The constructor adds a null
 * placeholder for each value except the last one by index. GetModifier reads an entry, and when
 * the key is absent it logs an error and returns false.
 */
using System;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	[CreateAssetMenu(fileName = "EnvironmentSetting.asset", menuName = "Environment Setting", order = 2000)]
	public class EnvironmentSetting : ScenerySetting
	{
		[Serializable]
		public class SerializeDictionaryEnvSetting : SerializeDictionary<EnvironmentParams.TModifiers, ModifierEnvironment>
		{}

		[SerializeField]
        SerializeDictionaryEnvSetting _setting = new SerializeDictionaryEnvSetting();

        public EnvironmentSetting()
        {
            // The minus one leaves the last enum name out of the seeded keys, and casting the
            // index assumes the values start at zero with no gaps.
            for (var i = 0; i < System.Enum.GetNames(typeof(EnvironmentParams.TModifiers)).Length - 1; i++)
            {
                var modifierType = (EnvironmentParams.TModifiers) i;
                if(!Setting.ContainsKey(modifierType))
                    Setting.Add(modifierType, null);
            }
        }
        
        public SerializeDictionaryEnvSetting Setting => _setting;

        public bool GetModifier(EnvironmentParams.TModifiers modifierType, out IModifierEnvironment modifierEnvironment)
        {
            // A key seeded with null still returns true with a null modifier, so callers need to
            // check the out value as well as the result.
            if (Setting.ContainsKey(modifierType))
            {
                modifierEnvironment = Setting[modifierType];
                return true;
            }
            
            modifierEnvironment = null;
            Debug.LogError($"EnvironmentService No existe el preset para {modifierType}");
            return false;
        }
	}
}
