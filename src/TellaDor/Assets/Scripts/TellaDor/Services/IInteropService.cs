using System;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.Interop;
using TellaDor.Services.Screens;
using TellaDor.Services.Statistics;
using UnityEngine;
using Zenject;

// The project's IInteropService: the public surface of LegacyProInteropService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IInteropService : IGlobalService
    {
        void ExerciseInfoRequest();
        void BeginExercise();
        void EndExercise(IExerciseResult exerciseResults);
        event InteropOperationResult OnInteropResult;
        IConnectionManager ConnectionManager { get; }
        void CheckSystem();
        void InitialLogin();
        void Login();
        void Logout();
        void SendUserPhoto(TellaDor.IStudent student);
        void Register(WS ws);
        void Dispose();
    }
}
