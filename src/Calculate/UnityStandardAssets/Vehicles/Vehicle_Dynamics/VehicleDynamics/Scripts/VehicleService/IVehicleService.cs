using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;

// The project's user-vehicle service (VehicleService): the main vehicle and its trailers, their static data,
// the remote (networked) vehicle, and the spawn events. Enumerating it walks every user vehicle.
namespace VehicleDynamics
{
    public interface IVehicleService : ISceneService, IEnumerable<IUserVehicle>
    {
        event Action OnStartSpawn;
        event Action OnCompletedSpawn;
        event Action OnRemoteVehicle;

        bool IsSpawning { get; }
        bool HasTrailers { get; }
        IUserVehicle MainVehicle { get; }
        IUserVehicle[] Trailers { get; }
        IUserVehicle LastVehicle { get; }
        VehicleDatabase.UserVehicleHelper StaticInfo { get; }
        VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; }
        IRemoteVehicleHelper RemoteMotorVehicle { get; }

        bool IsRemoteVehicle(Transform t);
        void AddTransformsSync(TransformSync sync);
        void RemoveTransformsSync(TransformSync sync);
        void SubscribeVehicleReady(Action callback);
        IUserVehicle GetUserVehicleWithChild(Transform t);
    }
}
