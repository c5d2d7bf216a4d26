/*
 * Abstract PlayMaker action base that gives camera behaviours an owner, a target and a data
 * object, plus a helper that clamps angles in degrees.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace TellaDor.Services.AWSCamera
{
    public abstract class BaseCameraBehaviourAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmGameObject targetObject;
        public FsmObject cameraBehaviourData;

        public static float ClampAngle(float a, float min, float max)
        {
            while (max < min)
                max += 360f;

            while (a > max)
                a -= 360f;
            while (a < min)
                a += 360f;

            if (a > max)
            {
                // The angle lies in the gap outside the range, so it snaps to the nearer limit:
                // with min -30 and max 30, an input of 100 returns 30 and 200 returns -30.
                return a - (max + min) * 0.5f < 180f ? max : min;
            }
            return a;
        }
    }
}
