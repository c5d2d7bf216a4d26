/*
 * Reports what the fork touches through events. When a pallet collider enters, the fork announces
 * it and hooks the pallet's ground/furniture callbacks: a pallet hitting those raises
 * OnDamagedLoad, and a pallet leaving them raises OnStopMovement. When the pallet exits, the fork
 * announces that and unhooks. Other colliders go through CheckMultiTagGO. Furniture, ground, box
 * or can contacts are remembered in colliderList so that their exit raises OnStopMovement. Such a
 * contact also raises OnDamagedLoad, but only when the collided object's parent carries a
 * MultiTag.
 */
using Perception;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class ForkPalletController : MonoBehaviour
{
    public event Action<GameObject> OnPalletIn;
    public event Action OnPalletOut;
    public event Action<GameObject, Vector3> OnStopMovement;
    public event Action OnDamagedLoad;

    [Inject]
    private IVehicleService vehicleService;
    private PalletController currentPalletController;
    private List<GameObject> colliderList = new List<GameObject>();

    private void OnCollisionExit(Collision collision)
    {
        var pallet = collision.gameObject.GetComponentInParent<PalletController>();

        // Unlike entry, this lookup also searches parents, so a pallet's child collider leaving
        // still counts as the pallet leaving.
        if (pallet != null) {
            OnPalletOut?.Invoke();
            pallet.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
            pallet.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else
        {
            // Deja margen de que se deslice el objeto
            if (colliderList.Contains(collision.gameObject))
            {
                OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
                colliderList.Remove(collision.gameObject);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log($"Colision {collision.gameObject.name}");

        var collisionNormal = Vector3.zero;

        currentPalletController = collision.collider.GetComponent<PalletController>();
        if (currentPalletController != null)
        {
            OnPalletIn?.Invoke(currentPalletController.gameObject);
            // Removing before adding keeps a single subscription when the same pallet enters
            // again. Removing a handler that is not attached does nothing to a C# delegate.
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            currentPalletController.OnPalletHitOnGroundOrFurniture += HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture += HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else
        {
            // Si choca contra un collider con tag multitag y entre los tags esta el tag de Furniture lanzamos error
            if (CheckMultiTagGO(collision, ref collisionNormal))
            {
                OnDamagedLoad?.Invoke();
            }
        }
    }

    private void HandleOnPalletNoHitOnGroundOrFurniture(Collision collision)
    {
        // A zero normal is sent because the pallet's contact normal is not used here.
        OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
    }

    private void HandleOnPalletHitOnGroundOrFurniture(Collision collision)
    {
        // The handler detaches itself, so damage is reported once per pallet entry until
        // OnCollisionEnter hooks it again.
        if (ObjectUtil.IsNotNull(currentPalletController) && currentPalletController.OnPalletHitOnGroundOrFurniture != null )
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;

        OnDamagedLoad?.Invoke();
    }

    IEnumerator DelayedStopMovement(Collision collision)
    {
        // Waits two physics steps before reporting the first contact's normal.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        OnStopMovement?.Invoke(collision.gameObject, collision.contacts[0].normal);
    }

    private bool CheckMultiTagGO(Collision collision, ref Vector3 collisionNormal) {

        bool containsFurnitureTag = false;
        bool selfPallet = false;
        MultiTag multiTagGO = collision.gameObject.GetComponent<MultiTag>();

        // Comprobamos si el propio objeto colisionado tiene el componente multitag, En muchos casos
        // el componente multitag esta anidado en el padre del objeto concreto que lanza la colision
        if (multiTagGO == null && collision.transform.parent != null)
        {            
            multiTagGO = collision.transform.parent.GetComponent<MultiTag>();
        }

        // This is set whenever the parent has a MultiTag, whether or not multiTagGO was taken from
        // the object itself.
        if (collision.transform.parent != null && collision.transform.parent.GetComponent<MultiTag>() != null)
            selfPallet = true;

        if (multiTagGO != null)
        {
            if (MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Furniture)
            || MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Ground)
            || MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Box)
            || MultiTagUtils.HasTag(multiTagGO.gameObject, Tags.Can))
            {
                // Setting the flag ends the loop after the first contact. So collisionNormal holds
                // that contact's normal, and the object is added once per call.
                for (int i = 0; i < collision.contacts.Length && !containsFurnitureTag; i++)
                {
                    var currentContact = collision.contacts[i];
                    var distance = currentContact.separation;
                    collisionNormal = currentContact.normal.normalized;

                    colliderList.Add(collision.gameObject);
                    containsFurnitureTag = true;
                }
                
            }
        }

        // Example: a ground-tagged object with no parent is still added to colliderList, but this
        // returns false. Its exit therefore stops movement without a damage event.
        return containsFurnitureTag && selfPallet;
    }
}
