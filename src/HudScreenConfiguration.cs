/*
 * Asset holding an editable list of screen positions, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class HudScreenConfiguration : ScriptableObject
{
    [SerializeField]
    public List<ScreenConfiguration.ScreenPosition> hudPositions = new List<ScreenConfiguration.ScreenPosition>();
}
