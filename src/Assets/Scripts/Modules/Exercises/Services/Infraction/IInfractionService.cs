using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using VehicleDynamics;
using Zenject;

// The project's IInfractionService: the public surface of InfractionService, which implements it, plus ISceneService.
namespace TellaDor.Services.Infraction
{
    public interface IInfractionService : ISceneService
    {
        int Count(Category category);
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);
        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);
    }
}
