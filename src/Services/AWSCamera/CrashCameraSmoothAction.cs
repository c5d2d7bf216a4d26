/*
 * Chase camera that trails a target from behind in late update. It places the owner Distance units
 * behind the target along a damped yaw, at a damped height above it, and then turns it to face the
 * target. If the camera has fallen far behind, it first jumps onto the target so the damping
 * starts close. Transforms are cached in OnEnter, so targetObject must hold an object when the
 * state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class CrashCameraSmoothAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmGameObject targetObject;
        public FsmFloat Distance;
        public FsmFloat Height;
        public FsmFloat RotationDamping;
        public FsmFloat HeightDamping;

        private GameObject cachedOwnerObject;
        private Transform myTransform;
        private Transform targetTransform;

        public override void OnEnter()
        {
            cachedOwnerObject = Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedOwnerObject.transform;
            targetTransform = targetObject.Value.transform;
        }

        public override void OnLateUpdate()
        {
            // If either cached transform has been destroyed, the frame does nothing.
            if (ObjectUtil.IsNull(myTransform) || ObjectUtil.IsNull(targetTransform))
                return;

            // The allowed lag is Distance plus 20 units: with a Distance of 10, the camera jumps
            // once it is more than 30 units away. It then lands Height above the target with the
            // target's rotation.
            if (Mathf.Abs(Vector3.Distance(myTransform.position, targetTransform.position)) > Mathf.Abs(Distance.Value)+20.0f)
            {
                myTransform.position = targetTransform.position + new Vector3(0, Height.Value, 0);
                myTransform.rotation = targetTransform.rotation;
            }

            //calculate the only possible rotation
            float wantedRotationAngle = targetTransform.eulerAngles.y;
            // The target height is the target's own height plus Height; the target yaw is the
            // target's yaw, so the camera settles behind it.
            float wantedHeight = targetTransform.position.y + Height.Value;

            //current camera rotation and height
            float currentRotationAngle = myTransform.eulerAngles.y;
            // The yaw is damped with LerpAngle, which takes the short way across the 0/360 seam,
            // so 350 to 10 turns through 0 and not back through 180.
            float currentHeight = myTransform.position.y;

            //smothly damp the rotation: interpolate between current value and wanted rotation with the "RotationDamping"
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping.Value * Time.deltaTime);

            //smothly damp the height: interpolate 
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping.Value * Time.deltaTime);

            //convert rotation value "currentRotationAngle" to quaternion
            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            //apply rotation to camera
            myTransform.position = targetTransform.position;
            // Rotating forward by the damped yaw and subtracting Distance puts the camera behind
            // the target. With yaw 0 and Distance 10 it sits 10 units along -Z. The next step
            // overwrites the height, so only x and z come from here.
            myTransform.position -= currentRotation * Vector3.forward * Distance.Value;

            //apply height to camera
            myTransform.position = new Vector3(myTransform.position.x, currentHeight, myTransform.position.z);

            //look at vehicle
            myTransform.LookAt(targetTransform);
        }
    }
}
