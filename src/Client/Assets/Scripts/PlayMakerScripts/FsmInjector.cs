/*
 * When Zenject injects this component, it walks every PlayMakerFSM on the same GameObject and
 * passes each state's actions to the container, so their [Inject] fields get filled.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;
using Zenject;
using TellaDor.Log;

[RequireComponent(typeof(PlayMakerFSM))]
public class FsmInjector : MonoBehaviour
{
    [Inject]
    private void Inject(DiContainer container)
    {
        PlayMakerFSM[] fsms = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM playMakerFsm in fsms)
        {
            Fsm fsm = playMakerFsm.Fsm;
            foreach (FsmState state in fsm.States)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    container.Inject(action);
                }
            }
        }
    }
}
