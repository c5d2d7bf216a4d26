/*
 * Replays a camera pivot from recorded transform data. On init it removes joints, rigidbodies and
 * colliders from the object and its children so physics cannot move it, and it marks the first
 * child with a camera descriptor. Each Play call then copies the recorded position and Euler
 * rotation at the given index onto that first child.
 */
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayCameraPivotPlayer : ReplayBasePlayer<ReplayTransformData> {
        [Zenject.Inject]
        private ISceneReplayService replayService;

        private ReplayTransformData current;
        private ReplayTransformData next;
        private GameObject child;

        public override void InitPlayer() {
            // The first child is the part that moves, which is the same child the camera pivot
            // recorder samples.
            child = transform.GetChild(0).gameObject;
            RemovePhysics();
            child.AddComponent<ReplayCameraDescriptor>();
        }

        private void RemovePhysics() {
            ReplayUtils.DestroyComponents(GetComponentsInChildren<ConfigurableJoint>().ToList<Component>());

            ReplayUtils.DestroyComponents(
                GetComponentsInChildren<Rigidbody>().ToList<Component>());

            ReplayUtils.DestroyComponents(
                GetComponents<Collider>().ToList<Component>());

            // The true argument also collects colliders on inactive children.
            ReplayUtils.DestroyComponents(
                GetComponentsInChildren<Collider>(true).ToList<Component>());
        }

        public override void LoadDefaultData(System.IO.BinaryReader reader) { }

        public override void Play(int index) {
            ReplayTransformData data = RecordData.Get(index);
            Transform childTransform = child.transform;
            childTransform.position = data.Position;
            childTransform.eulerAngles = data.Rotation;
        }
    }
}
