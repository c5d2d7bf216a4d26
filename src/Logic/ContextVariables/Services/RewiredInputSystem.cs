using Rewired;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Zenject;
using System.Linq;
using System.Collections.Generic;
using System;

namespace TellaDor.Services
{
/// <summary>
/// Bridge implementing IInputService and IService in which access to Rewired Input is done.
/// The access must be done using the rewired action Id. to convert from name to id use Rewired.ReInput.mapping.GetRewiredAction(name).id
/// The accesible things could not be implemented using all of the functionality. this is mainly to meet simulator needs.  more things could be implemented
/// </summary>
public class RewiredInputSystem : MonoBehaviour, IInputService, IInitializable
{
    /// <summary>
    /// Constant used by log writter to identify the output messages
    /// </summary>
    private readonly string logTag = "Input";

    /// <summary>
    /// <see cref="IInputService"/>
    /// Event handler when the service is ready to use
    /// </summary>
    public event ServiceReady OnServiceReady;

    /// <summary>
    /// <see cref="IInputService"/>
    /// Event handler when the service fails to start up
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed;



    /// <summary>
    /// Identifier of the input service
    /// </summary>
    public string ServiceName { get { return "Rewired Input System"; } }
    /// <summary>
    /// The rewired player name in the input class. it should be named player 0
    /// </summary>
    [Inject(Id = "InputPlayerName")]
    private string inputPlayerName;
    /// <summary>
    /// List of axis actions obtained from the mapping class
    /// </summary>
    private List<InputAction> axis = new List<InputAction>();
    /// <summary>
    /// List of button actions obtained from the mapping class
    /// </summary>
    private List<InputAction> buttons = new List<InputAction>();
    /// <summary>
    /// The rewired player obtained when the input service is initialized.
    /// It should be all the custom mappings of our input system
    /// </summary>
    private Player player;
    /// <summary>
    /// Input event system, handles automatically the rewired actions based on the event actions (button and axis ) and rises events 
    /// when needed
    /// </summary>
    private InputEventSystem inputEventSystem;
    /// <summary>
    /// TellaDor logger
    /// </summary>
    private IExtendedLogger logger;
    /// <summary>
    /// Input mapper classes, they will help to assign values for example a keyboard input to serial comms
    /// </summary>
    [InjectOptional]
    private  List<IMapper> mapperList;

    public RewiredInputSystem()
    {
        IsServiceReady = false;
    }


    /// <summary>
    /// <see cref="IInputService"/>
    /// Property to check if the service is ready and running
    /// </summary>
    public bool IsServiceReady { get; private set; }
    /// <summary>
    /// <see cref="IInputService"/>
    /// Initialize the service
    /// </summary>
    public void GlobalInitialization()
    {
        if (!IsServiceReady) Initialize();
        else if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
    }
    /// <summary>
    /// <see cref="IInputService"/>, also executed directly by zenject
    /// Initialize the service
    /// </summary>
    public void Initialize()
    {
        GetPlayer();
        axis = GetActionsByType(InputActionType.Axis);
        buttons = GetActionsByType(InputActionType.Button);


        inputEventSystem = new InputEventSystem(player);
        AddJosticks();
        InitMappers();

        logger = LogManager.Instance.GetLogger();

        IsServiceReady = true;

        if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
    }
    /// <summary>
    /// Launch the mappers to initialize them and give the reference of the input service to the mappers
    /// </summary>
    private void InitMappers()
    {
        if (ObjectUtil.IsNull(mapperList)) return;
        foreach (var m in mapperList)
            m.Initilize(this);
    }

    /// <summary>
    /// Gets the Rewired player with the configured name
    /// the maps of every other player are disabled
    /// </summary>
    private void GetPlayer()
    {
        for(int i = 0; i < Rewired.ReInput.players.allPlayerCount; ++i)
        {
            Player p = Rewired.ReInput.players.AllPlayers[i];
            if (String.Equals(p.name, inputPlayerName))
            {
                player = p;
            }
            else
            {
                p.controllers.maps.SetAllMapsEnabled(false);
            }
        }
    }
    /// <summary>
    /// Assigns every joystick that is not yet assigned to the player
    /// </summary>
    void AddJosticks()
    {
        foreach (Joystick j in Rewired.ReInput.controllers.Joysticks)
        {
            if (!Rewired.ReInput.controllers.IsJoystickAssigned(j))
            {
                player.controllers.AddController(j, false);
            }
        }
    }
    /// <summary>
    /// Check every kind of mapping
    /// </summary>
    void Update()
    {
        if (ObjectUtil.IsNull(mapperList)) return;
        foreach (var m in mapperList)
            m.MapCheck();
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetAnyButton()
    {
        return player.GetAnyButton();
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButton(int actionButton)
    {
        return player.GetButton(actionButton);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButtonUp(int actionButton)
    {
        return player.GetButtonUp(actionButton);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButtonDown(int actionButton)
    {
        return player.GetButtonDown(actionButton);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public float GetButtonTimePressed(int actionButton)
    {
        return player.GetButtonTimePressed(actionButton);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
    {
        return player.GetButtonTimedPressUp(actionId, time, maxTime);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButtonTimedPressDown(int actionId, float pressedTime)
    {
        return player.GetButtonTimedPressDown(actionId, pressedTime);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public bool GetButtonTimedPress(int actionId, float pressedTime)
    {
        return player.GetButtonTimedPress(actionId, pressedTime);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public float GetAxis(int actionAxisName)
    {
        return player.GetAxis(actionAxisName);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void SubscribeAxis(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);
        inputEventSystem.SubscribeAxis(callback, actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void SubscribeButtonPressed(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);

        inputEventSystem.SubscribeButtonPressed(callback, actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void SubscribeButtonReleased(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);

        inputEventSystem.SubscribeButtonReleased(callback, actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void UnsubscribeAxis(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);

        inputEventSystem.UnsubscribeAxis(callback, actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void UnsubscribeButtonPressed(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);

        inputEventSystem.UnsubscribeButtonPressed(callback, actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public void UnsubscribeButtonReleased(System.Action<InputEventData> callback, int actionId)
    {
        CheckActionNameInSystemInt(actionId);

        inputEventSystem.UnsubscribeButtonReleased(callback, actionId);
    }

    /// <summary>
    /// Checkin method to know if the action name exist in the rewired maps <see cref="IInputService"/>
    /// </summary>
    private void CheckActionNameInSystemInt(int actionId)
    {
        bool isAxis = IsAxis(actionId);
        bool isButton = IsButton(actionId);

        if (!isAxis && !isButton)
        {
            var exc = new InputActionException(actionId.ToString());
            logger.LogException(exc);
            logger.LogError(logTag, exc.ToString());
            throw exc;
        }
    }
    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    private bool IsAxis(int actionId)
    {
        return GetActionAxis().Contains(actionId);
    }
    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    private bool IsButton(int actionId)
    {
        return GetActionButtons().Contains(actionId);
    }

    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public int[] GetActionAxis()
    {
        return axis.Select(inputAction => inputAction.id).ToArray();
    }
    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public int[] GetActionButtons()
    {
        return buttons.Select(inputAction => inputAction.id).ToArray();
    }
    /// <summary>
    /// Gets a list of actions of desired type
    /// </summary>
    /// <param name="actionType">type of action and code</param>
    /// <returns>list of input actions</returns>
    List<InputAction> GetActionsByType(InputActionType actionType)
    {
        return Rewired.ReInput.mapping.Actions.Where(inputAccion => inputAccion.type == actionType).ToList();
    }
    /// <summary>
    /// Check the IInputService <see cref="IInputService"/>
    /// </summary>
    public string[] GetEventsInfo()
    {
        return inputEventSystem.GetEventsInfo();
    }
}
}
