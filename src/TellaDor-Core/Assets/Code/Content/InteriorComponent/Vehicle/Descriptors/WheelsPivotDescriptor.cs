/*
 * Wheel-category pivot descriptor that splits its pivot transforms into front and back lists by
 * name. SetWheelsFrontBack must be called to fill those lists. It clears them first, so repeated
 * calls do not duplicate entries. The lists are hidden from the inspector but still serialized, so
 * results persist with the object.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;


public class WheelsPivotDescriptor : VehicleTextureDescriptor
{
    /// <summary>
    /// The match is case-insensitive and unanchored, so any name containing "wheel_f" matches. The
    /// (L|R)* group can match nothing and therefore adds no restriction.
    /// </summary>
    private const string RegularExpressionF = "Wheel_F+(L|R)*";
    private const string RegularExpressionB = "Wheel_B+(L|R)*";

    [HideInInspector] [SerializeField] 
    private List<Transform> frontWheels = new List<Transform>();

    [HideInInspector] [SerializeField] 
    private List<Transform> backWheels = new List<Transform>();
     
    public WheelsPivotDescriptor()
    {
        _vehicleTextureCategory = AtlasCategory.WHEEL;
    }

    #region Public Methods
    public List<Transform> FrontWheels
    {
        get { return frontWheels; }
    }

    public List<Transform> BackWheels
    {
        get { return backWheels; }
    }

    public void SetWheelsFrontBack()
    {
        frontWheels.Clear();
        backWheels.Clear();
        
        var regexF = new Regex(RegularExpressionF, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        // Each pivot that does not match goes to the back list. For example, "Wheel_FL" is front,
        // while "Wheel_BR" and "Spare" are back.
        foreach (MyList myList in TransformPivots)
        {
            var regexMatchF = regexF.Match((myList.TransformPivot).name);
            if (regexMatchF.Success)
                FrontWheels.Add(myList.TransformPivot);
            else
                BackWheels.Add(myList.TransformPivot);
        }
    }
    #endregion
    #region Reference Class
    public static class OffsetTextures
    {
        public static Vector2 OffsetY = new Vector2(0, 0.25f);
    }
    #endregion
}
