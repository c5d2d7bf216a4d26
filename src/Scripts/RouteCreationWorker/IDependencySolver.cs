using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's IDependencySolver: the public surface of DependencySolver, which implements it.
namespace RouteCreator
{
    public interface IDependencySolver
    {
        void Initialize(IRouteEditor routeEditor);
        void SetRoute(Route r);
        T Create<T>(Node parent) where T : Node;
        Canvas GetCanvas();
    }
}
