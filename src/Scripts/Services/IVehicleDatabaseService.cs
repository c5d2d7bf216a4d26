using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDatabase;
using VehicleDatabase.DataModel;
using VehicleFactory;

// The project's IVehicleDatabaseService: the public surface of VehicleDatabaseService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IVehicleDatabaseService : IGlobalService
    {
        List<UserVehicleHelper> UserVehicles { get; }
        VehiclePiecesCollection PiecesCollection { get; }
        UserVehicleHelper GetByMenuKey(string menuKey);
        UserVehicleHelper GetById(int id);
        string GetMenuKeyFromId(int id);
    }
}
