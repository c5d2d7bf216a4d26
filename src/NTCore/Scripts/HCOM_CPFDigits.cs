using System.Collections.Generic;
using System.Text;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.HUD.DataObject;

// The project's CPF entry popup: a row of HUD_E_CPFDigit wheels; when the last digit is submitted it writes the
// number into the FSM string variable the CPFScreenData names and sends the FSM the "CPF read" event.
public class HCOM_CPFDigits : AbstractHComponent
{
    public PlayMakerFSM playMakerFsm;

    private CPFScreenData cpfData;

    public override void ShowComponent(object screenData)
    {
        cpfData = screenData as CPFScreenData;
        foreach (var digit in Digits())
            digit.number = 0;
    }

    public void HandleCPF()
    {
        var cpf = new StringBuilder();
        foreach (var digit in Digits())
            cpf.Append(digit.number);

        if (cpfData == null || playMakerFsm == null) return;

        if (!string.IsNullOrEmpty(cpfData.CpfStringContainer))
            playMakerFsm.FsmVariables.GetFsmString(cpfData.CpfStringContainer).Value = cpf.ToString();
        if (!string.IsNullOrEmpty(cpfData.CpfReadFsmEventName))
            playMakerFsm.SendEvent(cpfData.CpfReadFsmEventName);
    }

    private IEnumerable<HUD_E_CPFDigit> Digits()
    {
        if (hudElements == null) yield break;
        foreach (var element in hudElements)
            if (element is HUD_E_CPFDigit digit)
                yield return digit;
    }
}
