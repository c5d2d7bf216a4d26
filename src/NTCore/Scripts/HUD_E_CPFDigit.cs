/*
 * One digit of a digit-entry widget. Moving up or down changes the digit in a wrap-around cycle
 * from 0 to 9. Selecting the digit shows its arrows, and on the last digit it also shows the OK
 * hint. Submitting on the last digit asks the parent HCOM_CPFDigits to handle the complete number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TellaDor.HUD;

public class HUD_E_CPFDigit : HWidget, ISubmitHandler, IMoveHandler, ISelectHandler, IDeselectHandler
{
    public Text numberLabel;
    public GameObject arrowGroup;
    public GameObject okInformation;
    public bool lastDigit;

    private int m_number;

    public int number
    {
        get { return m_number; }
        set
        {
            // Keeps the digit in range 0–9 and updates the label on every assignment; for example,
            // assigning 10 stores 0.
            m_number = value % 10;
            numberLabel.text = m_number.ToString();
        }
    }

    public override void ApplyData(object data)
    {
    }

    public override void RefreshData(object data)
    {
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (lastDigit)
            ((HCOM_CPFDigits)ParentComponent).HandleCPF();
    }

    public void OnMove(AxisEventData eventData)
    {
        if (enabled && HUDTools.GetActive(gameObject))
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Up:
                    number++;
                    numberLabel.text = number.ToString();
                    break;

                case MoveDirection.Down:
                    // Adding 9 rather than subtracting 1 keeps the modulo result non-negative: 0
                    // becomes 9 and 5 becomes 4.
                    number = number + 10 - 1;
                    numberLabel.text = number.ToString();
                    break;
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        arrowGroup.SetActive(true);
        if (lastDigit)
            okInformation.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        arrowGroup.SetActive(false);
        if (lastDigit)
            okInformation.GetComponent<CanvasGroup>().alpha = 0f;
    }
}
