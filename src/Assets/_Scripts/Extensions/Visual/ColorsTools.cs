/*
 * Supplies editor colours whose values depend on whether the running editor has a Pro licence.
 * Each public property calls Application.HasProLicense on every read and returns either the plain
 * field or its pro-prefixed twin, so the choice follows the licence at the moment of the call and
 * is never cached. Every field is a fixed RGB value with the constructor's default alpha of one.
 */
using UnityEngine;

/*
* @file: GALDEVIK_ASSETS_Visual_ColorsTools_2019Beta.cs
* @brief: This class is auxiliary to the Environment tool and its offers the different colors these windows could have depending on the license in order to improve legibility.
*/
public class ColorsTools {
    /// <summary>
    /// Non-pro palette. Header, red, yellow, green and both daytime colours hold the same numbers
    /// as their pro twins, so only the table header, button and modifier panel actually differ
    /// between licences.
    /// </summary>
    private static readonly Color greyHeaderColor = new Color(0.2f, 0.2f, 0.2f);
    private static readonly Color greyHeaderTableColor = new Color(0.61f, 0.61f, 0.61f);
    private static readonly Color redColor = new Color(0.73f, 0.43f, 0.43f);
    private static readonly Color yellowColor = new Color(0.72f, 0.7f, 0.5f);
    private static readonly Color greenColor = new Color(0.53f, 0.6f, 0.52f);
    private static readonly Color buttonColor = new Color(0.79f, 0.79f, 0.79f);
    private static readonly Color modifierPanel = new Color(0.8f, 0.8f, 0.8f);
    private static readonly Color selectedDaytime = new Color(0.57f, 0.56f, 0.36f);
    private static readonly Color unselectedDaytime = new Color(0.4f, 0.4f, 0.4f);
    private static readonly Color proGreyHeaderColor = new Color(0.2f, 0.2f, 0.2f);
    private static readonly Color proGreyHeaderTableColor = new Color(0.41f, 0.41f, 0.41f);

    private static readonly Color proRedColor = new Color(0.73f, 0.43f, 0.43f);
    private static readonly Color proYellowColor = new Color(0.72f, 0.7f, 0.5f);
    private static readonly Color proGreenColor = new Color(0.53f, 0.6f, 0.52f);
    private static readonly Color proButtonColor = new Color(0.69f, 0.69f, 0.69f);
    /// <summary>
    /// 0.35 grey against 0.8 in the non-pro set, the largest gap of any pair.
    /// </summary>
    private static readonly Color proModifierPanel = new Color(0.35f, 0.35f, 0.35f);
    private static readonly Color proSelectedDaytime = new Color(0.57f, 0.56f, 0.36f);
    private static readonly Color proUnselectedDaytime = new Color(0.4f, 0.4f, 0.4f);



    /// <summary>
    /// Example: without a Pro licence this yields (0.2, 0.2, 0.2), and with one it yields the same,
    /// since both fields hold identical numbers.
    /// </summary>
    public static Color GreyHeaderColor
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return greyHeaderColor;
            }

            return proGreyHeaderColor;
        }
    }

    /// <summary>
    /// Resolves to 0.61 grey without Pro and 0.41 grey with it.
    /// </summary>
    public static Color GreyHeaderTableColor
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return greyHeaderTableColor;
            }

            return proGreyHeaderTableColor;
        }
    }

    public static Color RedColor {
        get
        {
            if (!Application.HasProLicense())
            {
                return redColor;
            }

            return proRedColor;
        }
    }

    public static Color YellowColor
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return yellowColor;
            }

            return proYellowColor;
        }
    }

    public static Color GreenColor
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return greenColor;
            }
            return proGreenColor;
        }
    }

    /// <summary>
    /// 0.79 grey without Pro, 0.69 with it.
    /// </summary>
    public static Color ButtonColor
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return buttonColor;
            }
            return proButtonColor;
        }
    }


    public static Color ModifierPanel
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return modifierPanel;
            }
            return proModifierPanel;
        }
    }
    /// <summary>
    /// Both daytime properties return identical colours under either licence; the licence check
    /// still runs on each read.
    /// </summary>
    public static Color SelectedDaytime
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return selectedDaytime;
            }
            return proSelectedDaytime;
        }
    }
    public static Color UnselectedDaytime
    {
        get
        {
            if (!Application.HasProLicense())
            {
                return unselectedDaytime;
            }
            return proUnselectedDaytime;
        }
    }
}
