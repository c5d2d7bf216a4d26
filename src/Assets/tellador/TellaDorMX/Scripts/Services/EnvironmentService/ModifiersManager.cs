using TellaDor.Services.SceneryService;

// The project's modifier managers: one per environment modifier (weather kinds, fog, wind, daytime, road
// conditions). Each takes its modifier settings from the scenery's EnvironmentSetting and keeps whether the
// modifier is on and at which intensity; the environment service switches them.
namespace TellaDor.Services.EnvironmentService
{
    public interface IModifiersManager
    {
        EnvironmentParams.TModifiers ModifierType { get; }
        IModifierEnvironment Modifier { get; }
        bool IsEnabled { get; }
        EnvironmentParams.TIntensity Intensity { get; }
        void Setup(EnvironmentSetting setting);
        void Enable(EnvironmentParams.TIntensity intensity);
        void Disable();
    }

    public abstract class ModifiersManager : IModifiersManager
    {
        public abstract EnvironmentParams.TModifiers ModifierType { get; }
        public IModifierEnvironment Modifier { get; private set; }
        public bool IsEnabled { get; private set; }
        public EnvironmentParams.TIntensity Intensity { get; private set; }

        public void Setup(EnvironmentSetting setting)
        {
            IModifierEnvironment modifier = null;
            if (setting != null)
                setting.GetModifier(ModifierType, out modifier);
            Modifier = modifier;
        }

        public virtual void Enable(EnvironmentParams.TIntensity intensity)
        {
            IsEnabled = true;
            Intensity = intensity;
        }

        public virtual void Disable()
        {
            IsEnabled = false;
            Intensity = EnvironmentParams.TIntensity.NONE;
        }
    }
}
