using System.Collections.Generic;
using TellaDor.Exercise;
using TellaDor.Services.Infraction;
using TrainingManager;
using Zenject;

// The project's IDriverLicenseService: the public surface of DriverLicenseService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IDriverLicenseService : ISceneService
    {
        int CurrentPoints { get; }
        int MaxPoints { get; }
    }
}
