/*
 * Tracks the remaining exercise time and raises OnExerciseCompleted when it runs out. On a non-PI
 * product model, the instance reads SESSION_TIME, times locally, and answers SESSIONTIME_REQUEST
 * messages with its remaining time. On a PI model, it sends a request every 0.1 seconds until the
 * first response. That response supplies the remaining time and starts local timing from there.
 * Once timing is running, UpdateShowTime checks once a second.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Configuration;

public class SMKTimeManager : MonoBehaviour
{
    private IContextService _contextService;
    private INetworkMessageService _netService;
    private IConfiguration _configuration;
    private INetworkService _networkService;
    private NetworkMessageID networkMessageId;
    public event System.Action OnExerciseCompleted;

    private Coroutine _requestTimeCoroutine;
    private float _exerciseTime;
    private float _initialTime;
    private bool _isInfinite;

    private bool _initialTimePI;

    public bool IsInfinite { get { return _isInfinite; } }

    [Inject]
    private void Init(IContextService contextService, INetworkMessageService netService, IConfiguration configuration, INetworkService networkService)
    {
        _contextService = contextService;
        _netService = netService;
        _configuration = configuration;
        _networkService = networkService;
        // When the model is not PI this instance answers time requests. PI models register the
        // response handler on each client connection instead.
        if (!_configuration.ProductModel.IsPI)
            _netService.RegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST, OnSessionTimeRequest);
        _networkService.OnClientConnected += OnClientConnected;
        _networkService.OnClientDisconnected += OnClientDisconnected;
    }

    private void OnClientDisconnected(NetworkConnection conn)
    {
        if (_configuration.ProductModel.IsPI)
        {
            _netService.UnRegisterClientMessageHandler(networkMessageId);
        }
    }

    private void OnClientConnected(NetworkConnection conn)
    {
        if (_configuration.ProductModel.IsPI)
        {
             // The returned id is kept so that OnClientDisconnected can remove exactly this
             // handler.
             networkMessageId = _netService.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.SESSIONTIME_RESPONSE, OnSessionTimeResponse);
        }

    }

    public void InitializeExercise()
    {
        if (!_configuration.ProductModel.IsPI)
        {
            // float.Parse throws if the stored value is not a number in the current culture.
            _exerciseTime = float.Parse(_contextService.OriginalExerciseParameteres["SESSION_TIME"]);

            if (CheckInfiniteTime()) return;

            _initialTime = Time.time;
            // UpdateShowTime is invoked by name, so renaming it breaks this call without any
            // compile error. It runs immediately and then every second.
            InvokeRepeating("UpdateShowTime", 0, 1f);
        }
        else
        {
            _initialTimePI = true;
            _requestTimeCoroutine = StartCoroutine(RequestSessionTime());
        }
    }

    private bool CheckInfiniteTime()
    {
        // A session time of exactly 0 means no limit. No timer starts, and GetCurrentTime keeps
        // returning 0.
        _isInfinite = _exerciseTime.Equals(0);
        return _isInfinite;
    }

    private void UpdateShowTime()
    {
        if (GetCurrentTime() <= 0)
        {
            if (ObjectUtil.IsNotNull(OnExerciseCompleted)) OnExerciseCompleted.Invoke();
            // The repeat is cancelled right after the event fires, so later ticks do not raise it
            // again.
            CancelInvoke();
        }
    }

    System.Collections.IEnumerator RequestSessionTime()
    {
        var waitTime = new WaitForSeconds(0.1f);

        while (true)
        {
            _netService.ClientSendMessageToServer(NetMessageType.SESSIONTIME_REQUEST);

            yield return waitTime;
        }
    }

    public float GetCurrentTime()
    {
        // Counts down from _exerciseTime by the seconds since _initialTime, so 300 with 120
        // seconds elapsed returns 180. It returns _exerciseTime unchanged when the limit is
        // infinite or a PI response is still pending.
        if (_isInfinite || _initialTimePI) return _exerciseTime;
        return _exerciseTime - (Time.time - _initialTime);
    }

    public void FinalizeExercise()
    {
        CancelInvoke();
    }

    private void OnSessionTimeRequest(NetworkMessage netMsg)
    {
        _netService.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(GetCurrentTime()));
    }

    private void OnSessionTimeResponse(BaseNetMessage netMsg)
    {
        // Only the first response is used, because the flag is cleared below.
        if (!_initialTimePI) return;
        StopCoroutine(_requestTimeCoroutine);
        //Es un valor temporal hasta recibir el valor en segundos correcto
        _initialTimePI = false;

        FloatNetMessage floatNetMsg = netMsg as FloatNetMessage;
        _initialTime = Time.time;
        _exerciseTime = floatNetMsg.value;

        if (CheckInfiniteTime()) return;

        InvokeRepeating("UpdateShowTime", 0, 1f);
    }

    private void OnDestroy()
    {
        if (ObjectUtil.IsNotNull(_networkService))
        {
            _networkService.OnClientConnected -= OnClientConnected;
            _networkService.OnClientDisconnected -= OnClientDisconnected;
        }

        if (!_configuration.ProductModel.IsPI && ObjectUtil.IsNotNull(_netService))
            _netService.UnRegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST);
    }
}
