/*
 * Registers each direct child of the object's "root" transform as a networked child when a
 * BellowsDescriptor is present. When its default configuration runs, the component removes itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleBellowSync : NetAuthorityBehaviour {
    protected override bool ShouldAddBehaviour () {
        var descriptor = GetComponent<BellowsDescriptor>();
        // This local named transform hides the component property, so base.transform is used to
        // start the search from this object.
        var transform = TransformUtils.FindChildByName(base.transform, "root");
        return !descriptor.IsNull() && !transform.IsNull();
    }
        
    protected override void AddBehaviourToGameObject () {
        var transform = TransformUtils.FindChildByName(base.transform, "root");
        // Enumerating a Transform yields only its direct children, so deeper descendants of root
        // are not added one by one.
        foreach (Transform child in transform) {
            NetGameObjectUtils.AddNetChild(base.gameObject, child.gameObject, true);
        }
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
