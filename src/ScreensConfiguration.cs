/*
 * Describes each display with its name, display index, resolution, orientation and screen
 * position, and collects them in a ScriptableObject list. A new entry defaults to a 1920x1080
 * portrait Main screen on display 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScreenConfiguration
{
    /// <summary>
    /// The same enum also fills the HUD position list asset.
    /// </summary>
    public enum ScreenPosition
    {
        Main,
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Dashboard,
        Special,
        Eyes
    }

    [SerializeField]
    public string name = "Name";

    [SerializeField]
    public int displayIndex = 0;

    [SerializeField]
    public Vector2 resolution = new Vector2(1920, 1080);

    [SerializeField]
    public ScreenOrientation orientation = ScreenOrientation.Portrait;

    [SerializeField]
    public ScreenPosition screenPosition = ScreenPosition.Main;
}

[Serializable]
public class ScreensConfiguration : ScriptableObject
{
    [SerializeField]
    public List<ScreenConfiguration> screens = new List<ScreenConfiguration>();
}
