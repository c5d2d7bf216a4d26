/*
 * Base class for GUI actions. It provides the injected GUI service, a logger, and a tag built from
 * the class's full type name, which every subclass shares.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
    using TellaDor.Services;

    public abstract class GUIFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IGUIService guiService;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        protected readonly string logTag = typeof(GUIFsmStateAction).ToString();
    }
}
