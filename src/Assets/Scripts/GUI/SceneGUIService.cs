/*
 * Scene-level GUI service that, when a scene is initialized, registers itself with the shared
 * IGUIService, marks itself ready and raises its ready event. When the exercise ends it drops back
 * to not ready. It also keeps the scene's DiContainer as a read-only property.
 */
using TellaDor;
using TellaDor.Services;
using Zenject;

public class SceneGUIService : AbstractService, ISceneGUIService
{
    private IGUIService guiService;

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public DiContainer Container { get; private set; }

    public SceneGUIService(ServiceHelper serviceHelper, DiContainer container, IGUIService guiService) : base(
        serviceHelper)
    {
        Container = container;
        this.guiService = guiService;
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // When CheckInstance reports true, the failure event fires at the critical level, and the
        // service neither subscribes again nor becomes ready.
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, ServiceFailReasons.ServiceInitializedTwice,
                ErrorLevel.CriticalErrorLevel, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
            return;
        }

        guiService.SubscribeSceneGUI(this);
        // Readiness is set only after subscribing, so ready listeners can rely on the GUI service
        // already knowing this instance.
        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
    }

    public void OnExerciseEndInScene()
    {
        // Only the ready flag is cleared here. Nothing unsubscribes from the GUI service.
        IsServiceReady = false;
    }
}
