/*
 * Keeps wiper animation matching across clients. Each net update reads the speed, state hash and
 * normalized time of the animator's "Wipers" layer. When any of these differs from the last
 * snapshot sent, it sends them through the server, which relays them to the other clients. Each of
 * those clients then jumps its own animator to that state and time.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleWiperSync : NetAuthorityBehaviour
{
    [SerializeField] WiperDescriptor _wiperDescriptor = null;
    Animator _animator = null;

    public struct WiperStatus
    {
        public float speed;
        public float normalizedTime;
        public int stateNameHash;
    }
    /// <summary>
    /// Last snapshot that was broadcast; it is compared against _currentData, which holds the
    /// values just read.
    /// </summary>
    WiperStatus _data;
    WiperStatus _currentData;

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _wiperDescriptor = GetComponent<WiperDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }

    [Command(channel = 5)]
    protected virtual void CmdBroadcastSetWiperAnimator(WiperStatus wiperStatus)
    {
        RpcSetWiperAnimator(wiperStatus);
    }

    [ClientRpc(channel = 5)]
    protected virtual void RpcSetWiperAnimator(WiperStatus wiperStatus)
    {
        if (hasAuthority)
        {
            return;
        }
        SetLocalAnimator(wiperStatus);
    }

    protected override void NetStart()
    {
        _animator = _wiperDescriptor.WiperAnimator;
        // Both snapshots start as all zeros, so nothing is sent until the animator's read values
        // differ from zero.
        _data = new WiperStatus();
        _currentData = new WiperStatus();
    }

    protected override void NetUpdate()
    {
        CurrentStatus();
        // Exact float comparison: while a wiper state plays at nonzero speed, normalizedTime keeps
        // moving, so a message goes out on nearly every update.
        if (!EqualStatus())
        {
            _data.normalizedTime = _currentData.normalizedTime;
            _data.speed = _currentData.speed;
            _data.stateNameHash = _currentData.stateNameHash;

            CmdBroadcastSetWiperAnimator(_currentData);
        }
    }

    private bool EqualStatus()
    {
        return _currentData.stateNameHash.Equals(_data.stateNameHash)
                && _currentData.normalizedTime.Equals(_data.normalizedTime)
                && _currentData.speed.Equals(_data.speed);
    }

    private void CurrentStatus()
    {
        // With no animator, _currentData keeps its previous values, so EqualStatus stays true and
        // nothing is sent.
        if (ObjectUtil.IsNull(_animator))
            return;
        _currentData.speed = _animator.speed;

        AnimatorStateInfo animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("Wipers"));
        _currentData.normalizedTime = animatorStateInfo.normalizedTime;
        _currentData.stateNameHash = animatorStateInfo.shortNameHash;
    }

    protected virtual void SetLocalAnimator(WiperStatus wiperStatus)
    {
        _animator.logWarnings = false;
        _animator.speed = wiperStatus.speed;
        // Play jumps straight to the sender's state and position on the Wipers layer rather than
        // blending toward it.
        _animator.Play(wiperStatus.stateNameHash, _animator.GetLayerIndex("Wipers"), wiperStatus.normalizedTime);
    }
}
