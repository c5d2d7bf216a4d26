/*
 * Binds IMiningOperationsService to one shared FakeMiningOperationService instance for Zenject
 * injection.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using UnityEngine.Events;

public class FakeMiningOperationInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
       
        Container.Bind<IMiningOperationsService>().To<FakeMiningOperationService>().AsSingle();
        
    }
}
