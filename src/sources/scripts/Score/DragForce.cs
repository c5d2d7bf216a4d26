/*
 * Feeds the drag calculation with the world corners and center of the colliders on this object,
 * gathered in Awake.
 */
using UnityEngine;

public class DragForce : BaseDragForce
{	
	ColliderGroup colliderGroup;
	
	void Awake()
	{
		Rigidbody rb = GetComponent<Rigidbody>();
		SetRigidbody(rb);
		
		Init();
		colliderGroup = new ColliderGroup(gameObject);
	}
	
	protected override Vector3[] GetVertices()
	{
		return colliderGroup.WorldCorners;
	}
	
	protected override Vector3 GetCenter()
    {
        return colliderGroup.GetCenter();
    }
}
