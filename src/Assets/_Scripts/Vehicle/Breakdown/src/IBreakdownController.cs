using System.Collections.Generic;
using System.Linq;
using TellaDor.Reflection;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

// The project's IBreakdownController: the public surface of BaseBreakdownController, which implements it.
namespace VehicleDynamics.Breakdown
{
    public interface IBreakdownController
    {
        event System.Action<Breakdown> OnBrokendown;
        event System.Action<Breakdown> OnRepaired;
        event System.Action<Breakdown> OnToggled;
        event System.Action OnRepairedAll;
        List<Breakdown> GetBrokendowns();
        List<Id> GetAllVehicleBreakdowns();
        bool IsBrokenDown(Id id);
        void BreakAll();
        void Break(Id id);
        void RepairAll();
        void Repair(Id id);
        void Toogle(Id id);
        void SetUserVehicle(IUserVehicle userVehicle);
    }
}
