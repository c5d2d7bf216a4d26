/*
 * Injects registered objects by reflection. Each dependency names a component type, a public
 * instance method taking one parameter, and the value to pass. Asserts check them when they are
 * registered. Inject then walks from root in the chosen direction and calls the method on every
 * component of that type, one dependency at a time in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Assertions;

public class DependencySolver
{
    public enum WhereToInject { Self, Childrens, Parents, All }
    List<Dependency> dependencies;
    GameObject root;
    WhereToInject whereToInject;

    /// <summary>
    /// Unless told otherwise, searches the root and its children.
    /// </summary>
    public DependencySolver(GameObject root, WhereToInject whereToInject = WhereToInject.Childrens)
    {
        this.root = root;
        this.whereToInject = whereToInject;
        this.dependencies = new List<Dependency>();
    }

    public void AddDependency(Type t, string injectMethod, object obj)
    {
        dependencies.Add(new Dependency(t, injectMethod, obj));
    }

    public void Inject()
    {
        foreach (var d in dependencies)
        {
            // Each dependency runs its own hierarchy search from root.
            Inject(root.transform, d);
        }
    }

    private void Inject(Component component, Dependency dependency)
    {
        foreach (var c in GetComponents(component, dependency.type, whereToInject))
        {
            dependency.Inject(c);
        }
    }

    class Dependency
    {
        public Type type;
        MethodInfo methodToInjectDependency;
        object[] parametersArray;

        public Dependency(Type t, string injectMethodName, object obj)
        {
            Assert.IsNotNull(obj);
            type = t;
            // Looked up by name only; an overloaded name makes GetMethod throw an
            // AmbiguousMatchException.
            methodToInjectDependency = type.GetMethod(injectMethodName, BindingFlags.Public | BindingFlags.Instance);
            Assert.IsNotNull(methodToInjectDependency);

            ParameterInfo[] parameters = methodToInjectDependency.GetParameters();
            Assert.IsTrue(parameters.Length == 1); // Expecting the IC only receive 1 parameter

            // IsInstanceOfType accepts any object assignable to the parameter type, including
            // subclasses.
            Assert.IsTrue(parameters[0].ParameterType.IsInstanceOfType(obj)); // Expecting the parameter is the type of the object we are passing
            // Built once and reused for every component invoked.
            parametersArray = new object[] { obj };
        }

        public void Inject(Component target)
        {
            methodToInjectDependency.Invoke(target, parametersArray);
        }
    }



    private static Component[] GetComponents(Component component, Type type, WhereToInject whereToInject)
    {
        if (whereToInject == WhereToInject.Self)
        {
            return component.GetComponents(type);
        }
        if (whereToInject == WhereToInject.Childrens)
        {
            // Children searches include inactive objects; the parents search below does not.
            return component.GetComponentsInChildren(type, true);
        }
        if (whereToInject == WhereToInject.Parents)
        {
            // Both lists contain the starting component, so with All the root's own components are
            // invoked twice.
            return component.GetComponentsInParent(type);
        }

        // If here means that is WhereToInject.All
        return GetComponents(component, type, WhereToInject.Childrens)
                .Concat(GetComponents(component, type, WhereToInject.Parents)).ToArray();
    }
}
