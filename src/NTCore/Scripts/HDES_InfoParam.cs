using TMPro;

// The project's HUD descriptor HDES_InfoParam: the Inspector-filled texts of a parameter row of the exercise
// confirmation popup (the XMLParamsInfoButton widget), its title and the value shown.
namespace TellaDor.HUD
{
    public class HDES_InfoParam : AbstractHComponentDescriptor
    {
        public TextMeshProUGUI m_Title;
        public TextMeshProUGUI m_Value;

        public void SetParamValue(string value)
        {
            m_Value.text = value;
        }
    }
}
