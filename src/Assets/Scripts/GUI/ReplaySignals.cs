/*
 * Declares two parameterless Zenject signal types, one for pausing replay and one for resuming it.
 */
using TellaDor;
using Zenject;

public class PauseReplaySignal : Signal<PauseReplaySignal>
{
}

public class PlayReplaySignal : Signal<PlayReplaySignal>
{
}
