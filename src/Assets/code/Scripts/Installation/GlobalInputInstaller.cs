/*
 * Registers the input bindings in the Zenject container and picks one of three layouts. When IsPI
 * is set, a PIFilter wraps RewiredInputSystem. When another simulator instance is running, a chain
 * of filters wraps it. Otherwise network, scripting, mapper and OnGUI controllers are bound, and
 * the Babel check chooses between hardware input and the filtered chain. The choice reads the
 * Configuration that GlobalInstaller assigns and whose IsOtherSimulatorInstanceRunning flag it
 * sets, so that installer must run first. RewiredInputSystem and InputMapSystem are always created
 * from the inputSystem prefab.
 */
using Rewired;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System;
using UnityEngine;
using Zenject;

public class GlobalInputInstaller : SMKMonoInstaller
{
    /// <summary>
    /// Prefab holding the RewiredInputSystem and InputMapSystem components; every FromPrefab
    /// binding below instantiates from it, so it must be assigned in the inspector.
    /// </summary>
    [SerializeField] private GameObject inputSystem = null;
    private readonly string logTag = "Input Installer";

    public override void InstallBindings()
    {
        logger.Log(logTag, "Installing GlobalInputInstaller");
        InitializeInputSystem();
    }

    private void InitializeInputSystem()
    {
        // Bound before the branch choice, so InputHelper exists in every layout.
        Container.Bind<InputHelper>().AsSingle();

        DefineInputPlayerName();

        // The branches exclude each other: the PI branch binds no mappers, OnGUI, network or
        // scripting controllers, and the running-instance branch binds only the filtered input.
        if (Configuration.ProductModel.IsPI)
        {
            InitializeInputForPI();
        }
        else if (Configuration.IsOtherSimulatorInstanceRunning)
        {
            InitializeInputForEditorWithFilter();
        }
        else
        {
            InitializePIEventsInput();
            InitializeScriptingEventsInput();
            InitializeMappers();

            // Runs after the event controllers and mappers are bound, and falls back to the
            // filtered chain when Babel is absent.
            TryInstallBabel();

            InitializeOnGUIInput();
        }
    }

    private void InitializeMappers()
    {
        Container.Bind<IMapper>().To<IgnitionKeyMapper>();
    }

    private void DefineInputPlayerName()
    {
        string inputPlayerName = Configuration.ProductModel.InputPlayerName;
        string message = $"Input Player Name Installed: {inputPlayerName}";
        logger.Log(logTag, message);
        // Consumers must inject the string by the id "InputPlayerName" to receive this value.
        Container.BindInstance(inputPlayerName).WithId("InputPlayerName");
    }

    private void TryInstallBabel()
    {
        if (BabelInput.Exists())
        {
            // With Babel present, the hardware controller is added and input stays unfiltered:
            // IInputService and IGlobalService resolve straight to RewiredInputSystem.
            InitializaInputForSimulatorHardware();
            InitializeInputForEditorWithoutFilter();
            string message = $"Babel Found. Status {BabelInput.initStatusCode}. Installing Input for Babel";
            logger.Log(logTag, message);
        }
        else
        {
            string message = $"BABEL error {BabelInput.initStatusCode}. Installing Input for Editor";
            // The exception is built only to be logged, not thrown, so installation continues on
            // the filtered editor path.
            SMKException exception = new SMKException(ErrorCodes.GROUP_INPUT, ErrorCodes.CODE_INPUT_BABEL_INIT_ERROR, message);
            logger.LogException(exception);
            logger.LogError(logTag, exception.Message);
            InitializeInputForEditorWithFilter();
        }
    }

    private void InitializeOnGUIInput()
    {
        // The concrete binding and both interface bindings use AsSingle on one type, so the object
        // Zenject initializes and disposes is the same one that others inject.
        Container.Bind<OnGUIControllerForRewired>().AsSingle();
        Container.Bind<IInitializable>().To<OnGUIControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<OnGUIControllerForRewired>().AsSingle();
    }

    private void InitializeInputForEditorWithoutFilter()
    {
        logger.Log(logTag, "Initialize Input For Editor Without Filter");
        // AsSingle on each binding to the same concrete type gives one shared instance, so
        // IInputService, IGlobalService and IInitializable all reach the same RewiredInputSystem.
        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IGlobalService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    private void InitializeInputForEditorWithFilter()
    {
        logger.Log(logTag, "Initialize Input For Editor With Filter");

        // Order matters: the first type becomes the outward IInputService and the last one wraps
        // RewiredInputSystem.
        DecorateInput(new Type[]
        {
            typeof(InvertFilter),
            typeof(FlankFilter),
            typeof(DialFilter)
        });

        // RewiredInputSystem is bound here only for initialization; outside consumers of
        // IInputService get the first filter.
        Container.Bind<IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    /// <summary>
    /// Needs at least one decorator type, because the final binding reads
    /// decorators[decorators.Length - 1]; each type also gets Initialize, Tick and Dispose calls
    /// from Zenject.
    /// </summary>
    private void DecorateInput(Type[] decorators)
    {
        for (int i = 0; i < decorators.Length; i++)
        {
            Type composedDecoratorType = decorators[i];

            Container.Bind<IInitializable>().To(composedDecoratorType).AsSingle();
            Container.Bind<ITickable>().To(composedDecoratorType).AsSingle();
            Container.Bind<IDisposable>().To(composedDecoratorType).AsSingle();

            // Only the first type is exposed without a condition, as both IInputService and
            // IGlobalService.
            if (i == 0)
            {
                Container.Bind<IInputService>().To(composedDecoratorType).AsSingle();
                Container.Bind<IGlobalService>().To(composedDecoratorType).AsSingle();
            }
            else
            {
                Type previousDecoratorType = decorators[i - 1];
                // Each later type is injected only into its predecessor: with InvertFilter,
                // FlankFilter, DialFilter, InvertFilter receives FlankFilter and FlankFilter
                // receives DialFilter.
                Container.Bind<IInputService>().To(composedDecoratorType).AsSingle().WhenInjectedInto(previousDecoratorType);
            }
        }

        // The last decorator, DialFilter in that example, receives the raw RewiredInputSystem,
        // which closes the chain.
        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle().WhenInjectedInto(decorators[decorators.Length - 1]);
    }

    private void InitializeInputForPI()
    {
        logger.Log(logTag, "Initialize Input For PI With Filter");

        // PIFilter is the outward IInputService and IGlobalService and gets Initialize, Tick and
        // Dispose calls from Zenject.
        Container.Bind<IInputService>().To<PIFilter>().AsSingle();
        Container.Bind<IGlobalService>().To<PIFilter>().AsSingle();
        Container.Bind<IInitializable>().To<PIFilter>().AsSingle();
        Container.Bind<IDisposable>().To<PIFilter>().AsSingle();
        Container.Bind<ITickable>().To<PIFilter>().AsSingle();

        // WhenInjectedInto makes the raw RewiredInputSystem visible only to PIFilter.
        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle().WhenInjectedInto<PIFilter>();
        Container.Bind<IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle(); // This line is needed to initialize RewiredInputSystem class
        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    private void InitializePIEventsInput()
    {
        logger.Log(logTag, "Initialize PI Events");
        Container.Bind<NetControllerForRewired>().AsSingle();
        Container.Bind<IInitializable>().To<NetControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<NetControllerForRewired>().AsSingle();
    }

    private void InitializeScriptingEventsInput()
    {
        logger.Log(logTag, "Initialize Scripting Events");
        Container.Bind<FalseEventsControllerForRewired>().AsSingle();
        Container.Bind<IInitializable>().To<FalseEventsControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<FalseEventsControllerForRewired>().AsSingle();
    }

    /// <summary>
    /// Install Input controller for Simulator Hardware (Harness, Infomask, Obrirex, HMI)
    /// </summary>
    private void InitializaInputForSimulatorHardware()
    {
        // The controller type comes from the product model, so the bound class varies by product;
        // it must implement IInitializable and IDisposable for the bindings below to resolve.
        Type controllerMapper = Configuration.ProductModel.BabelController;
        Container.Bind(controllerMapper).AsSingle();
        Container.Bind<IInitializable>().To(controllerMapper).AsSingle();
        Container.Bind<IDisposable>().To(controllerMapper).AsSingle();

        string message = $"Initialize Input For Simulator Hardware: {controllerMapper.Name}";
        logger.Log(logTag, message);
    }
}
