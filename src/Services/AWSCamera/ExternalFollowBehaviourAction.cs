/*
 * Places the owner relative to a target using a yaw-only follow. OnEnter reads the target from the
 * state's FollowTransformBehaviourData, along with a pivot's local pose to use as the offset. Each
 * LateUpdate rebuilds the owner's world pose from the target's current pose plus that offset.
 * Position ignores the target's pitch and roll, while rotation combines the target and offset
 * pitch and yaw with roll fixed at zero.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public partial class ExternalFollowBehaviourAction : BaseCameraBehaviourAction
    {
        private UnityEngine.GameObject cachedObject;
        private UnityEngine.Transform myTransform;
        private UnityEngine.GameObject cachedTarget;
        private UnityEngine.Transform targetTransform;
        private Pivot currentPivot;
        private FollowTransformBehaviourData sfData;

        public override void OnEnter()
        {
            base.OnEnter();

            sfData = (FollowTransformBehaviourData)cameraBehaviourData.Value;

            cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;

            currentPivot = cachedTarget.GetComponent<Pivot>();
            // The pivot's local position and rotation become the fixed offset used every frame.
            currentOffsetPosition = sfData.Pivot.transform.localPosition;
            currentOffsetRotation = sfData.Pivot.transform.localRotation;
        }

        public override void OnLateUpdate()
        {
            // Skips the frame while the target transform is missing, for example after it has been
            // destroyed.
            if (targetTransform == null) return;
                      
            Quaternion onlyRotationOnY = Quaternion.Euler(0, targetTransform.rotation.eulerAngles.y, 0);
            // A yaw-only frame: a target at (10,0,0) with yaw 90 maps offset (0,2,-5) to (5,2,0).
            Matrix4x4 matrix = Matrix4x4.TRS(targetTransform.position, onlyRotationOnY, Vector3.one);

            myTransform.position = matrix.MultiplyPoint3x4(currentOffsetPosition);

            float xRotationAngle = CalculateRotation(targetTransform.rotation.eulerAngles.x, currentOffsetRotation.eulerAngles.x);
            float yRotationAngle = CalculateRotation(targetTransform.rotation.eulerAngles.y, currentOffsetRotation.eulerAngles.y);

            Quaternion rotation = Quaternion.Euler(xRotationAngle, yRotationAngle, 0);
            myTransform.rotation = rotation;
        }

        float CalculateRotation(float targetAngle, float offsetAngle)
        {
            // Each branch either keeps the angle or subtracts 360, so the result equals
            // targetAngle + offsetAngle up to a multiple of 360. Quaternion.Euler treats these as
            // the same angle: 10 and 20 give -690, which matches 30.
            float angle = targetAngle > 180 ? targetAngle : targetAngle - 360;
            angle += offsetAngle;
            angle = angle > 180 ? angle : angle - 360;
            return angle;
        }
    }
}
