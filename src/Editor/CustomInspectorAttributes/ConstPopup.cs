/*
 * Inspector attribute that carries a base type for its property drawer.
 */
using System;
using UnityEngine;

public class ConstPopup : PropertyAttribute
{
    public Type BaseType { get; private set; }
    public ConstPopup(Type baseType)
    {
        BaseType = baseType;
    }
}
