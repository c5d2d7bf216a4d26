/*
 * Copies a pedestrian's animation floats from the client with authority to the other clients. On
 * the authority side, each NetUpdate finds the nearest ancestor Animator and caches it once found.
 * It then reads Speed, AngularSpeed and Direction and sends them through a Command, which the
 * server relays in a ClientRpc. Receivers use the Animator on this same object, not an ancestor,
 * and write the three floats into it. The hashed ids are only filled in NetStart; before that they
 * are zero.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

//Sync pedestrian parameters
public class PedestrianAnimationSync : NetAuthorityBehaviour
{
    private Animator animator;

    private int speedId;
    private int angularSpeedId;
    private int directionId;

    protected override void NetStart()
    {
        speedId = Animator.StringToHash("Speed");
        angularSpeedId = Animator.StringToHash("AngularSpeed");
        directionId = Animator.StringToHash("Direction");
    }

    protected override void NetUpdate()
    {
        // The search runs until an ancestor Animator is cached; after that it returns at once.
        GetParentAnimator();

        if (ObjectUtil.IsNull(animator))
            return;

        CmdBroadcastAnimationParameters(animator.GetFloat(speedId), animator.GetFloat(angularSpeedId), animator.GetFloat(directionId));
    }

    [Command(channel = NetworkChannels.Animation)]
    void CmdBroadcastAnimationParameters(float speed, float angularSpeed, float direction)
    {
        RpcSetAnimationParameters(speed, angularSpeed, direction);
    }

    [ClientRpc(channel = NetworkChannels.Animation)]
    void RpcSetAnimationParameters(float speed, float angularSpeed, float direction)
    {
        // The authority client is the source of these values, so applying them back to it is
        // skipped.
        if (hasAuthority) return;

        // The receiving side looks on this object itself, unlike the sender, which looks at
        // ancestors.
        GetLocalAnimator();

        if (ObjectUtil.IsNull(animator))
            return;

        animator.SetFloat(speedId, speed);
        animator.SetFloat(angularSpeedId, angularSpeed);
        animator.SetFloat(directionId, direction);
    }

    private void GetLocalAnimator()
    {
        if (ObjectUtil.IsNotNull(animator))
            return;

        animator = GetComponent<Animator>();
        InitAnimator();
    }

    /// <summary>
    /// The walk starts at the parent, so an Animator on this object is never picked here. If no
    /// ancestor has one, nothing is cached and the walk repeats next update.
    /// </summary>
    private void GetParentAnimator()
    {
        if (ObjectUtil.IsNotNull(this.animator))
            return;

        var parentTransform = transform;

        Animator animator;

        do
        {
            if (ObjectUtil.IsNull(parentTransform.parent))
                return;

            parentTransform = parentTransform.parent;
            animator = parentTransform.GetComponent<Animator>();
        } while (ObjectUtil.IsNull(animator));


        this.animator = animator;
        InitAnimator();
    }
    private void InitAnimator()
    {
        if (ObjectUtil.IsNull(animator))
            return;

        animator.enabled = true;
        animator.logWarnings = false;
    }

    protected override bool ShouldAddBehaviour()
    {
        // The check is case-sensitive: "Pedestrian_01" qualifies, "PedestrianCrossing_01" does
        // not.
        return name.Contains("Pedestrian") && !name.Contains("Crossing");
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
