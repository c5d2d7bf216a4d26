using System;
using UnityEngine;
using Rewired;
using Zenject;

/// <summary>
/// Links one Rewired custom controller, found by tag on the injected player, to a source that
/// writes its elements on every input source update.
/// </summary>
public abstract class CustomControllerForRewired : IInitializable,IDisposable
{

    protected CustomController rewiredController;

    [Inject(Id = "InputPlayerName")]
    private string inputPlayerName;

    /// <summary>
    /// Equivalente a Rewired.CustomController.tag. Este metodo se utiliza para localizar la controladora que deberá vincularse
    /// con el driver.
    /// </summary>
    /// <returns>The controller name.</returns>
    public abstract string GetControllerName();

    /// <summary>
    /// Metodo llamado por el driver en cada frame, para que el controller se entere de los eventos ocurridos en fisico, y los
    /// retranmita adecuadamente a la controladora rewired.
    /// </summary>
    public abstract void GetInputsFromHardware();

    /// <summary>
    /// The controller is looked up before subscribing, so the first update already has a target.
    /// The lookup gives null when the player has no controller with this tag.
    /// </summary>
    public virtual void Initialize()
    {
        rewiredController = GetController();
        ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;
    }

    /// <summary>
    /// Implementacion para IDispose. Este metodo es llamado al llegar al final del ambito de vida, por ello
    /// no debe ser llamado por el programador de forma explícita.
    /// </summary>
    public virtual void Dispose()
    {
        // Pairs with Initialize. After this, GetInputsFromHardware is no longer called by Rewired.
        ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
    }

    /// <summary>
    /// Metodo de localización de la controladora al jugador Rewired. Este metodo utiliza el metodo
    /// GetControllerName() para la localización de la misma.
    /// </summary>
    /// <returns>The controller.</returns>
    private CustomController GetController()
    {
        return ReInput.players.GetPlayer(GetPlayerName()).controllers.GetControllerWithTag<CustomController>(GetControllerName());
    }

    private void OnInputSourceUpdate()
    {
        GetInputsFromHardware();
    }

    public String GetPlayerName()
    {
        return inputPlayerName;
    }

}
