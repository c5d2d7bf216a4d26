/*
 * PlayMaker state action that, when its state is entered, sets the injected simulator mode service
 * to the chosen mode and finishes at once.
 */
using HutongGames.PlayMaker;
using TellaDor.SimulatorModes;
using Zenject;

[ActionCategory("SMK Configuration")]
public class SetSimulatorModeAction : FsmStateAction
{
    [Inject] private ISimulatorModes simMode;

	public Mode modeSelected = Mode.Simulation;

	public override void OnEnter()
	{
		base.OnEnter();
        simMode.Mode= modeSelected;
		Finish();
	}
}
