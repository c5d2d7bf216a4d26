/*
 * Turns its own GameObject on or off when the environment service enables or disables the modifier
 * type chosen in the inspector. Handlers are attached as soon as the service is ready, either
 * immediately in Start or after its ready event, and all three are removed in OnDestroy.
 */
using Zenject;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	public class ObjectsByEnv : MonoBehaviour
	{
        [Inject] IEnvironmentService _envService;
        [SerializeField] EnvironmentParams.TModifiers _modifier;

        void Start()
        {
            if (_envService.IsServiceReady)
                SubscribeToChanges();
            else
                _envService.OnServiceReady += OnServiceReady;
        }

        void OnServiceReady(IService service) => SubscribeToChanges();

        void SubscribeToChanges()
        {
            _envService.OnModifierEnabled += OnModifierEnabled;
            _envService.OnModifierDisabled += OnModifierDisabled;
        }

        /// <summary>
        /// Events for other modifier types are ignored, so several of these objects can each follow
        /// a different modifier.
        /// </summary>
        void OnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            if (environmentModifier.ModifierType.Equals(_modifier))
                gameObject.SetActive(true);
        }     

        void OnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            if (environmentModifier.ModifierType.Equals(_modifier))
                gameObject.SetActive(false);
        }  

        void OnDestroy()
        {
            _envService.OnServiceReady -= OnServiceReady;
            _envService.OnModifierEnabled -= OnModifierEnabled;
            _envService.OnModifierDisabled -= OnModifierDisabled;
        }
	}
}
