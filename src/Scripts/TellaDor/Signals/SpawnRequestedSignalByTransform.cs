/*
 * Zenject signal type whose single payload is a Transform; it adds nothing to the base Signal.
 */
using Zenject;
using SimuUI;
using UnityEngine;

namespace TellaDor.Signals
{
    public class SpawnRequestedSignalByTransform : Signal<SpawnRequestedSignalByTransform, Transform> 
    {
        public SpawnRequestedSignalByTransform()
        {
        }
    }
}
