/*
 * Computes world-space Bounds that enclose the colliders under a game object and can turn them
 * into a BoxCollider. The Bounds start at the object's position with zero size, so the result
 * always contains that point as well as every child collider. MakeBounds and MakeBoundsCollider
 * keep the result in the _bounds field, while AddChildBoundsCollider uses a local copy and skips
 * trigger colliders.
 */
using UnityEngine;

public class EncapsulateColliderUtility : MonoBehaviour
{
    private Bounds _bounds;

    public EncapsulateColliderUtility() => this._bounds = new Bounds(Vector3.one, Vector3.one);
    void Start()
	{
        
	}

    /// <summary>
    /// Makes a bound Collider in a game object using all its childrens colliders.
    /// </summary>
    public void MakeBoundsCollider(GameObject go)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();
        Vector3 objectSizes = new Vector3(1, 1 ,1);

        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;

        // Example: an object at the origin with one child box centered at (2,0,0) of size 2 gives
        // min (0,-1,-1) and max (3,1,1), so center (1.5,0,0) and size (3,2,2).
        foreach (Collider item in colliders)
        {
            _bounds.Encapsulate(item.bounds);
        }

        BoxCollider c = go.AddComponent<BoxCollider>();
        // BoxCollider.center is local to go, so the world center is converted back.
        c.center = go.transform.InverseTransformPoint(_bounds.center);
        c.size = _bounds.size;
        Debug.Log(_bounds.center + " " + _bounds.size);
    }

    public void AddChildBoundsCollider(GameObject go, bool isTrigger)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();

        Bounds _bounds = new Bounds(Vector3.zero, Vector3.zero);

        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;

        foreach (Collider item in colliders)
        {
            if(!item.isTrigger)
                _bounds.Encapsulate(item.bounds);
        }

        BoxCollider c = gameObject.AddComponent<BoxCollider>();
        c.center = go.transform.InverseTransformPoint(_bounds.center);
        c.size = _bounds.size;
        c.isTrigger = isTrigger;
    }

    public void MakeBounds(GameObject go)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();

        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;

        foreach (Collider item in colliders)
        {
            _bounds.Encapsulate(item.bounds);
        }

    }

    public void ResetBound()
    {
        _bounds.center = Vector3.zero;
        _bounds.size = Vector3.zero;
    }
}
