/*
 * Inspector attribute that carries a base type and a string for its drawer.
 */
using System;
using UnityEngine;

public class DataClassPopup : PropertyAttribute
{
    public Type BaseType { get; private set; }

    public string SerializedString { get; private set; }

    public DataClassPopup(Type baseType, string serializedString)
    {
        BaseType = baseType;
        SerializedString = serializedString;
    }
}
