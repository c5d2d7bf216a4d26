// An attribute to control the look of a Divider line.
using System;
using UnityEngine;

public class Divider : PropertyAttribute
{
    public readonly float space = 45;
    public readonly String col = "white";
    public readonly float thickness = 1;
    public float widthPct = .85f;

    // Constructors
    // Ex [Divider("red", 3, .6f, 10)]
    public Divider(String col, float thickness, float widthPct, float space)
    {
        this.col = col;
        this.thickness = thickness;
        this.widthPct = widthPct;
        this.space = space;
    }

    // Ex [Divider("blue", 2, .6f)]
    public Divider(String col, float thickness, float widthPct)
    {
        this.col = col;
        this.thickness = thickness;
        this.widthPct = widthPct;
    }
    // Ex [Divider("red", 2)]
    public Divider(String col, float thickness)
    {
        this.col = col;
        this.thickness = thickness;
    }

    // Ex [Divider("blue")]
    public Divider(String col)
    {
        this.col = col;
    }
    // Ex [Divider( .6f,3,10)]
    public Divider(float widthPct, float thickness, float space)
    {
        this.widthPct = widthPct;
        this.thickness = thickness;
        this.space = space;
    }
    // Ex [Divider( .4f,2)]
    public Divider(float widthPct, float thickness)
    {
        this.widthPct = widthPct;
        this.thickness = thickness;
    }
    // Ex [Divider( .8f)]
    public Divider(float widthPct)
    {
        this.widthPct = widthPct;
    }
    public Divider() { }
}
