using UnityEngine.UI;

// The project's HUD descriptor HDES_Replay_GeneralPanel: the Inspector-filled references of the replay's general
// panel (HCOM_Replay_GeneralPanel): the simulator, its address, the session's date, hour and student, and the button
// that leaves the replay.
namespace TellaDor.HUD
{
    public class HDES_Replay_GeneralPanel : AbstractHComponentDescriptor
    {
        public Text SimulatorText;
        public Text IPText;
        public Text DateText;
        public Text HourText;
        public Text StudentNameText;
        public Button ExitSession;
    }
}
