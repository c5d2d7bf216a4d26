using Zenject;

// The project's network-session signals (bound by SimulationSceneInstaller): the simulator is closing its session,
// the instructor station is leaving it, and the instructor station has closed it.
public class SimClosingNetSessionSignal : Signal<SimClosingNetSessionSignal>
{
}

public class PILeavingNetSessionSignal : Signal<PILeavingNetSessionSignal>
{
}

public class PIClosedNetSessionSignal : Signal<PIClosedNetSessionSignal>
{
}
