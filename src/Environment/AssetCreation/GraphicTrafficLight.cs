/*
 * Hides every child of _Halo on Start, also in edit mode, and raises OnBarrierCollision when a
 * non-trigger collider enters its trigger; Fill sets _id and _Halo from the hierarchy.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GraphicTrafficLight : MonoBehaviour
{
    [SerializeField]
    public int _id;
    public int ID => _id;

    public GameObject _Halo;

    private void Start() {
        foreach (Transform item in _Halo.transform)
        {
            item.gameObject.SetActive(false);
        }
    }

    [ContextMenu("Fill")]
    private void Fill()
    {
        _id = transform.GetSiblingIndex();
        // Index 2 is the third child, so the object needs at least three children.
        _Halo = transform.GetChild(2).gameObject;
    }

    public event Action OnBarrierCollision;

    private void OnTriggerEnter(Collider other)
    {
        if (ObjectUtil.IsNotNull(OnBarrierCollision) && !other.isTrigger)
            OnBarrierCollision();
    }
}
