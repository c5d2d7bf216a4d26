/*
 * Abstract Zenject installer base that gives each subclass its own logger and static configuration
 * and simulator-mode fields shared across all installers.
 */
using Zenject;
using TellaDor.Log;
using TellaDor.SimulatorModes;
using TellaDor.Configuration;

public abstract class JALTALORMonoInstaller : MonoInstaller
{
    public static IConfiguration Configuration;
    public static ISimulatorModes SimMode;

    protected IExtendedLogger logger = LogManager.Instance.GetLogger();
}
