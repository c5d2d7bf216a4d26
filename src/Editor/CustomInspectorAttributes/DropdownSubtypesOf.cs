/*
 * Inspector attribute that carries a base type and two flags for a drawer, which reads them
 * through the read-only properties. The shorter constructors set both flags to false.
 */
using System;
using UnityEngine;

public class DropdownSubtypesOf : PropertyAttribute
{
    public Type BaseType { get; private set; }
    public bool IncludeInterfaces { get; private set; }
    public bool FullName { get; private set; }
    public DropdownSubtypesOf(Type baseType)
    {
        BaseType = baseType;
        IncludeInterfaces = false;
        FullName = false;
    }

    public DropdownSubtypesOf(Type baseType, bool includeInterfaces)
    {
        BaseType = baseType;
        IncludeInterfaces = includeInterfaces;
        FullName = false;
    }

    /// <summary>
    /// The two flags can only be set together through this overload.
    /// </summary>
    public DropdownSubtypesOf(Type baseType, bool includeInterfaces, bool fullName)
    {
        BaseType = baseType;
        IncludeInterfaces = includeInterfaces;
        FullName = fullName;
    }
}
