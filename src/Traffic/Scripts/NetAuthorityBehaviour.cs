using UnityEngine;
using UnityEngine.Networking;

// The project's base of the networked part synchronizers (lights, wipers, wheels, graphics...): started once the
// network session is ready (NetInitializeThirdStepPlugin calls Start), it checks whether its object carries what it
// syncs, sets itself up, then, while it has authority, calls NetUpdate sendRate times per second (from LateUpdate, so subclasses keep their own
// Update) to send its state, which the copies without authority apply.
public abstract class NetAuthorityBehaviour : NetworkBehaviour
{
    /// <summary>NetUpdate calls per second (0: every frame).</summary>
    protected float sendRate = 10f;

    private bool started;
    private float nextUpdateTime;

    protected abstract bool ShouldAddBehaviour();

    protected abstract void AddBehaviourToGameObject();

    protected abstract void DefaultConfiguration();

    protected virtual void NetStart() { }

    protected virtual void NetUpdate() { }

    public void Start()
    {
        if (started)
            return;

        if (!ShouldAddBehaviour())
        {
            enabled = false;
            return;
        }

        AddBehaviourToGameObject();
        DefaultConfiguration();
        NetStart();
        started = true;
    }

    private void LateUpdate()
    {
        if (!started || !hasAuthority || Time.time < nextUpdateTime)
            return;

        nextUpdateTime = Time.time + (sendRate > 0f ? 1f / sendRate : 0f);
        NetUpdate();
    }
}
