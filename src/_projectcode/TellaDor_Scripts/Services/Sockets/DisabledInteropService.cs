/*
 * Stands in for the interop service without doing any real work: GlobalInitialization reports the
 * service ready, and each request method answers at once by raising OnInteropResult with one fixed
 * result. Dispose and Register do nothing.
 */
using TellaDor.Services;
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;

using SMKSocratesCOMDLL;
using Ookii.Dialogs;
using REDGolfCartSocrates;
using REDSocrates;
using Zenject;
using TellaDor.Services.Interop;

namespace TellaDor.Services
{
#region GTCSocrates

public class DisabledInteropService : IInteropService
{
    public event InteropOperationResult OnInteropResult;

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    /// <summary>
    /// There is no connection manager, so callers reading this property get null.
    /// </summary>
    public IConnectionManager ConnectionManager { get { return null; } }

    /// <summary>
    /// Built once and passed to every OnInteropResult handler.
    /// </summary>
    IInterOpResult result = new InterOpResult(0, "Message OK", false);

    public void GlobalInitialization()
    {
        // The event is null when nobody has subscribed, and raising it then would throw
        // NullReferenceException.
        if (OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }

    public virtual string ServiceName
    {
        get { return this.GetType().ToString(); }
    }

    public bool IsServiceReady
    {
        // Reports ready even before GlobalInitialization has run.
        get { return true; }
    }

    public void CheckSystem()
    {
        SendNotification();
    }

    public void InitialLogin()
    {
        SendNotification();
    }

    public void Login()
    {
        SendNotification();
    }

    public void Logout()
    {
        SendNotification();
    }

    public void BeginExercise()
    {
        SendNotification();
    }

    /// <summary>
    /// exerciseResults is ignored; subscribers get the same fixed result.
    /// </summary>
    public void EndExercise(IExerciseResult exerciseResults)
    {
        SendNotification();
    }

    public void SendUserPhoto(IStudent student)
    {
        SendNotification();
    }

    private void SendNotification()
    {
        if (OnInteropResult != null)
        {
            OnInteropResult(result);
        }
    }

    public void Dispose()
    {
    }


    /// <summary>
    /// Unlike the request methods, this raises no event.
    /// </summary>
    public void Register(WS ws)
    {
       
    }

    public void ExerciseInfoRequest()
    {
        SendNotification();
    }
}
#endregion
}
