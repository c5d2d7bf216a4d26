/*
 * Serializable pairing of a particle-system GameObject with the blade side, Left or Right, it
 * belongs to.
 */
using System;
using UnityEngine;

[Serializable]
public class BladeParticleSystem
{
    public GameObject particleSystemGO;
    public BladePosition bladePosition;

    public enum BladePosition { Left, Right }
}
