/*
 * Chooses, by simulator mode, which infraction service backs both ISceneService and
 * IInfractionService, and which Infractions prefab is injected under the id "infractions".
 * Instructor mode gets PIInfractionService and every other mode gets InfractionService.
 * Infractions instances are then built through InfractionFactory.
 */
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.SimulatorModes;
using System;
using UnityEngine;

public class InfractionInstaller : SMKMonoInstaller
{
    [Serializable]
    public class Settings
    {
        public Infractions infractionServicePrefab;
        public Infractions emptyInfractionServicePrefab;
    }

    public Settings settings;

    public override void InstallBindings()
    {
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<ISceneService>().To<PIInfractionService>().AsSingle();
            Container.Bind<IInfractionService>().To<PIInfractionService>().AsSingle();
        }
        else
        {
            Container.Bind<ISceneService>().To<InfractionService>().AsSingle();
            Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
        }

        if (SimMode.Mode == Mode.Simulation)
        {
            // Only Mode.Simulation receives the full prefab; every other mode receives
            // emptyInfractionServicePrefab under the same id.
            Container.BindInstance(settings.infractionServicePrefab).WithId("infractions");
        }
        else
        {
            Container.BindInstance(settings.emptyInfractionServicePrefab).WithId("infractions");
        }

        Container.BindIFactory<Infractions>().FromFactory<InfractionFactory>();
    }
}
