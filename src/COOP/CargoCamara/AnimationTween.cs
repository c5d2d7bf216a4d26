// Plays an animator state at a normalized time that follows its target smoothly (how full a container looks).
using System;
using UnityEngine;

[Serializable]
public class AnimationTween
{
    [SerializeField] private float speed = 0.5f;

    private Animator animator;
    private string stateName;

    public float TweenTime { get; private set; }

    public void Setup(Animator animator, string stateName)
    {
        this.animator = animator;
        this.stateName = stateName;
    }

    // Moves the played time towards the target (0..1) by at most speed per second and shows that frame.
    public void PlayAnimationTween(float target)
    {
        TweenTime = Mathf.MoveTowards(TweenTime, Mathf.Clamp01(target), speed * Time.deltaTime);
        if (animator != null)
            animator.Play(stateName, 0, TweenTime);
    }
}
