/*
 * Runs an injected fingerprint service operation as soon as the state is entered. Subclasses
 * supply the operation and share one logger and one short-name log tag.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
public abstract class FingerprintFsmStateAction : FsmStateAction
{
    [Inject]
    protected IFingerprintService FingerprintService;


    protected IExtendedLogger logger = LogManager.Instance.GetLogger();
    protected readonly string logTag = typeof(FingerprintFsmStateAction).Name;

    public abstract void ExecuteFingerprintOperation();

    public override void OnEnter()
    {
        base.OnEnter();
        ExecuteFingerprintOperation();
    }
}
}
