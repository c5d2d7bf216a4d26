/*
 * Binds output services, choosing between Babel-backed output and a fake. PI products, and runs
 * where GlobalInstaller flagged another simulator instance, always get FakeOutputService.
 * Otherwise Babel's presence decides, and its absence is logged as a warning before the same fake
 * is bound. The real path also binds force feedback and a platform controller type taken from the
 * product model; the fake path binds neither.
 */
using TellaDor.Exceptions;
using TellaDor.Services;
using System;
using UnityEngine;

public class GlobalOutputInstaller : SMKMonoInstaller
{
    [SerializeField] private GameObject outputSystem = null;
    private readonly string logTag = "Output Installer";

    public override void InstallBindings()
    {
        logger.Log(logTag, "Installing Global Output Installer");
        TryInstallBabel();
    }

    private void TryInstallBabel()
    {
        if (Configuration.ProductModel.IsPI || Configuration.IsOtherSimulatorInstanceRunning)
        {
            InstallFakeOutput();
        }
        else
        {
            if (BabelInput.Exists())
            {
                InstallBabelOutput();
            }
            else
            {
                InstallBabelError();
            }
        }
    }

    private void InstallBabelOutput()
    {
        // The three output bindings share one OutputService through AsSingle, and the IDisposable
        // binding lets Zenject dispose it on teardown.
        Container.Bind<IGlobalService>().To<OutputService>().FromPrefab(outputSystem).AsSingle();
        Container.Bind<IOutputService>().To<OutputService>().FromPrefab(outputSystem).AsSingle();
        Container.Bind<IDisposable>().To<OutputService>().FromPrefab(outputSystem).AsSingle();
        Container.Bind<IForceFeedbackService>().To<ForceFeedbackService>().FromPrefab(outputSystem).AsSingle();

        Type platformController = Configuration.ProductModel.PlatformController;
        // The platform controller type comes from the product model, so the concrete class differs
        // by product.
        Container.Bind<IPlatformService>().To(platformController).AsSingle();

        string message = $"Babel Found. Status {BabelInput.initStatusCode}. Installing Output for Babel. Controller: {platformController.Name}";
        logger.Log(logTag, message);
    }

    private void InstallBabelError()
    {
        string message = $"BABEL error {BabelInput.initStatusCode}. Installing Output for Editor";
        // The exception is only used for its message, which is logged as a warning; it is not
        // thrown.
        SMKException exception = new SMKException(ErrorCodes.GROUP_OUTPUT_SERVICE, ErrorCodes.CODE_OUTPUT_BABEL_INIT_ERROR, message);
        logger.LogWarning(logTag, exception.Message);
        InstallFakeOutput();
    }

    private void InstallFakeOutput()
    {
        // Bound without a prefab, so outputSystem is not instantiated on this path.
        Container.Bind<IGlobalService>().To<FakeOutputService>().AsSingle();
        Container.Bind<IOutputService>().To<FakeOutputService>().AsSingle();
        Container.Bind<IDisposable>().To<FakeOutputService>().AsSingle();

        logger.Log(logTag, "Output Editor Installer. All Output will be fake");
    }
}
