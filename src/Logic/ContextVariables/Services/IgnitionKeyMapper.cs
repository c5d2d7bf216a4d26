// The project's ignition key mapper: carries the ignition key positions read from the input (keyboard or device)
// to the Babel board's KEY1/KEY2 signals, so the cabin hardware follows the key the simulator sees.
namespace TellaDor.Services
{
    public class IgnitionKeyMapper : IMapper
    {
        private IInputService inputService;
        private bool boardPresent;
        private bool key1;
        private bool key2;

        public void Initilize(IInputService inputService)
        {
            this.inputService = inputService;
            boardPresent = BabelInput.Exists();
            key1 = false;
            key2 = false;
        }

        public void MapCheck()
        {
            if (ObjectUtil.IsNull(inputService) || !boardPresent)
                return;

            bool newKey1 = inputService.GetButton((int)RewiredActions.KeyIgnition1K);
            bool newKey2 = inputService.GetButton((int)RewiredActions.KeyIgnition2K);

            if (newKey1 != key1)
            {
                key1 = newKey1;
                BabelInput.SetButtonValue(BabelSignal.Key1, key1 ? 1f : 0f);
            }

            if (newKey2 != key2)
            {
                key2 = newKey2;
                BabelInput.SetButtonValue(BabelSignal.Key2, key2 ? 1f : 0f);
            }
        }
    }
}
