using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The scene service of the special screens: the SpecialScreenManager of its prefab places and removes them.
    /// </summary>
    public class SpecialScreenService : MonoService, ISpecialScreenService
    {
        [Inject]
        private DiContainer _container;

        private SpecialScreenManager _manager;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _manager = GetComponentInChildren<SpecialScreenManager>();
            if (_manager == null)
                _manager = gameObject.AddComponent<SpecialScreenManager>();
            _manager.Initialize(_container);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height)
        {
            _manager.ShowScreen(id, xPos, yPos, width, height);
        }

        public void HideScreen(SpecialScreenID id)
        {
            _manager.HideScreen(id);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            if (_manager != null)
                _manager.HideAll();
        }
    }
}
