using TellaDor.Services.TrainingManager;
using RouteCreator;
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

// The project's IRouteEditor: the public surface of RouteEditor, which implements it.
namespace RouteCreator
{
    public interface IRouteEditor
    {
        string Name { get; set; }
        int[] VehicleType { get; set; }
        int LoopType { get; set; }
        float Speed { get; set; }
        int Amount { get; set; }
        float Frecuency { get; set; }
        void Edit();
        void Delete();
    }
}
