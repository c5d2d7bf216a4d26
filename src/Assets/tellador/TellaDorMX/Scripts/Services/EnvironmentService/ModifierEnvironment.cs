using UnityEngine;

// The project's environment modifier settings (an asset per modifier in the scenery's EnvironmentSetting): which
// modifier it is and the configuration id reported for it.
namespace TellaDor.Services.EnvironmentService
{
    public abstract class ModifierEnvironment : ScriptableObject, IModifierEnvironment
    {
        [SerializeField] private string configurationId;

        public abstract EnvironmentParams.TModifiers ModifierType { get; }

        public string ConfigurationId
        {
            get { return string.IsNullOrEmpty(configurationId) ? ModifierType.ToString() : configurationId; }
        }
    }
}
