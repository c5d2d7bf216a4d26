/*
 * Caches the Animator hash of the TurningCoef parameter for reuse.
 */
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayCyclistUtils {
        public static int TurningCoefId = Animator.StringToHash("TurningCoef");
    }
}
