/*
 * Each LateUpdate moves this object to the child's world pose, then zeroes the child's local
 * offset, so the child's motion is passed up to this object.
 */
using UnityEngine;
public class CopyTransformForChild : MonoBehaviour
{
	[SerializeField] private Transform transformChild;
	void LateUpdate()
	{
		CopyPosition();
		CopyRotation();
	}
	void CopyPosition() {
		transform.position = transformChild.position;
		transformChild.localPosition = Vector3.zero;
	}
	void CopyRotation() {
		transform.rotation = transformChild.rotation;
		transformChild.localRotation = Quaternion.identity;
	}
}
