/*
 * Finds, through reflection, every concrete IDescriptorCreators type in its assembly and caches
 * each type's public static Create method. Instantiate passes a descriptor GameObject to each
 * cached Create, keeps the non-null creators, and has each one build its objects for the given
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TellaDor.SimulatorModes;
using System.Linq;
using UnityEngine;

public static class CreatorTemplates
{
    /// <summary>
    /// Shared static state. It is cleared on each Instantiate call, so it holds only the creators
    /// from the latest call.
    /// </summary>
    private static readonly List<IDescriptorCreators> instantiators = new List<IDescriptorCreators>();
    private static readonly MethodInfo[] createMethods = null;

    static CreatorTemplates()
    {
        instantiators = new List<IDescriptorCreators>();
        Type[] types = GetAllInheritance(typeof(IDescriptorCreators));
        createMethods = new MethodInfo[types.Length];
        for (var i = 0; i < types.Length; i++)
        {
            Type type = types[i];

            // FlattenHierarchy lets a static Create declared on a base class be found.
            createMethods[i] =
                type.GetMethod("Create", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        }
    }

    public static void Instantiate(GameObject go, Mode mode)
    {
        instantiators.Clear();
        GetAllInstantiators(go);
        CreateAllGOs(mode);
    }

    private static void CreateAllGOs(Mode mode)
    {
        foreach (var iConstructor in instantiators)
        {
            iConstructor.CreateGOs(mode);
        }
    }

    private static void GetAllInstantiators(GameObject descriptorParent)
    {
        object[] parameters = new object[] { descriptorParent };
        foreach (var createMethod in createMethods)
        {
            // Static methods take null as their target. A Create that returns null adds no
            // creator.
            var iConstructorObject = createMethod.Invoke(null, parameters);
            AddToList((IDescriptorCreators)iConstructorObject);
        }
    }

    private static Type[] GetAllInheritance(Type baseClass)
    {
        // The IsAbstract check also excludes interfaces, including IDescriptorCreators itself.
        return baseClass.Assembly.GetTypes().Where(t => baseClass.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
    }

    private static void AddToList(IDescriptorCreators instantiator)
    {
        if (instantiator != null) instantiators.Add(instantiator);
    }
}
