/*
 * Input decorator that negates the button, button-up and button-down queries for a fixed set of
 * action ids. All other ids pass through to the wrapped service unchanged.
 */
using System;
using TellaDor;
using TellaDor.Services;

public class InvertFilter : InputServiceDecorator
{
    private int[] invertedSignals = new[]
    {
        64,
        65,
        66
    };

    public override bool GetButton(int actionId)
    {
        return InvertAction(actionId, base.GetButton);
    }

    public override bool GetButtonUp(int actionId)
    {
        return InvertAction(actionId, base.GetButtonUp);
    }

    public override bool GetButtonDown(int actionId)
    {
        return InvertAction(actionId, base.GetButtonDown);
    }

    /// <summary>
    /// The list is scanned linearly. For example, if action 65 is held and the base returns true,
    /// GetButton returns false.
    /// </summary>
    private bool InvertAction(int actionId, Func<int, bool> inputAction)
    {
        for (int i = 0; i < invertedSignals.Length; i++)
        {
            if (invertedSignals[i] == actionId) return !inputAction(actionId);
        }
        
        return inputAction(actionId);

    }
}
