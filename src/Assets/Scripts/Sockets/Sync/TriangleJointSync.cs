/*
 * Registers the triangle object referenced by a TriangleJointDescriptor on the same GameObject as
 * a networked child. When its default configuration runs, it removes itself, and it sends no state
 * of its own over the network.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Syncs the TriangleJointRoundabout position
/// </summary>
public class TriangleJointSync : NetAuthorityBehaviour {
    
    protected override bool ShouldAddBehaviour () {
        var descriptor = GetComponent<TriangleJointDescriptor>();
        // A missing descriptor yields false here, and AddBehaviourToGameObject reads
        // descriptor.triangle without a null check.
        return descriptor != null;
    }

    protected override void AddBehaviourToGameObject () {
        var descriptor = GetComponent<TriangleJointDescriptor>();

        NetGameObjectUtils.AddNetChild(gameObject, descriptor.triangle.gameObject, true);
    }

    protected override void DefaultConfiguration() {
        DestroyImmediate(this, true);
    }

	#region CustomMonoBehaviour
	void UNetVersion () {}
#pragma warning disable 114
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		bool flag = false;
		bool result = base.OnSerialize(writer, forceAll) || flag;
		return result;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
		base.OnDeserialize(reader, initialState);
	}
#pragma warning restore 114
	#endregion
}
