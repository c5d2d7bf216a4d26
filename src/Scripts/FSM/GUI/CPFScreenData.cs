// The project's CPFScreenData: the data of the CPF (Brazilian tax id) entry popup: which FSM event the read fires,
// which FSM string variable receives the number, and whether it is the student's or the instructor's.
namespace TellaDor.HUD.DataObject
{
    public class CPFScreenData : PopUpData
    {
        public string CpfReadFsmEventName { get; set; }
        public string CpfStringContainer { get; set; }
        public bool IsStudent { get; set; }
    }
}
