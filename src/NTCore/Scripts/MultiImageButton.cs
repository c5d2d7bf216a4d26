/*
 * Button whose color tint is applied to every Graphic under its target graphic, not just the
 * target. The target graphic gets the color for the current state. Every other Graphic under it
 * gets a contrasting color: the highlighted color when normal or pressed, the normal color when
 * highlighted, and the disabled color when disabled. Only the ColorTint transition is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class MultiImageButton : Button
{
    private Graphic[] m_graphics;

    protected Graphic[] Graphics
    {
        get
        {
            // Collected on first use and cached, so Graphics added under the target later are
            // never recoloured. GetComponentsInChildren also returns the target's own Graphic.
            if (this.m_graphics == null)
            {
                this.m_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
            }

            return this.m_graphics;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color targetColor = Color.black;
        Color invertedTargetColor = Color.black;

        // Any state not listed leaves both colors black.
        switch (state)
        {
            case SelectionState.Normal:
                targetColor = this.colors.normalColor;
                invertedTargetColor = this.colors.highlightedColor;
                break;

            case SelectionState.Highlighted:
                targetColor = this.colors.highlightedColor;
                invertedTargetColor = this.colors.normalColor;
                break;

            case SelectionState.Pressed:
                targetColor = this.colors.pressedColor;
                invertedTargetColor = this.colors.highlightedColor;
                break;

            case SelectionState.Disabled:                
                targetColor = this.colors.disabledColor;
                invertedTargetColor = this.colors.disabledColor;
                break;
        }

        if (this.gameObject.activeInHierarchy)
        {
            switch (this.transition)
            {
                case Transition.ColorTint:
                    ColorTween(targetColor * this.colors.colorMultiplier, invertedTargetColor * this.colors.colorMultiplier, instant);
                    break;

                default:
                    // Any transition other than ColorTint throws whenever the object is active in
                    // the hierarchy, so the Transition setting must stay on ColorTint.
                    throw new System.NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Sets the colors directly, with no fade. With no target graphic, nothing changes.
    /// </summary>
    private void ColorTween(Color targetColor, Color invertedTargetColor, bool instant)
    {
        if (this.targetGraphic == null)
        {
            return;
        }

        foreach (Graphic graphic in this.Graphics)
        {
            if (graphic == this.targetGraphic)
            {
                graphic.color = targetColor;
            }
            else
            {
                graphic.color = invertedTargetColor;
            }
        }
    }
}
