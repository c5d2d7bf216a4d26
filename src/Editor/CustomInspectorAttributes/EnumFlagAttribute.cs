/*
 * Inspector attribute whose optional name is left null by the parameterless constructor.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public string enumName;

    public EnumFlagAttribute() { }
    public EnumFlagAttribute(string name) { enumName = name; }
}
