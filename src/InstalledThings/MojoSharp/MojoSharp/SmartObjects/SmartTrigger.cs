/*
 * Trigger smart object that tracks one collider at a time. The first collider to enter is
 * remembered, and only its stay and exit events run the OnStay and OnExit scripts. SetHalo
 * attaches a copy of a configured halo prefab as a child.
 */
using MojoSharp.SmartObjects.Attributes;
 using TellaDor.Services;
using UnityEngine;
using System.Collections.Generic;
using Zenject;

namespace MojoSharp.SmartObjects
{
    public class SmartTrigger : SmartObject
    {   
        [SerializeField]
        private List<GameObject> Halos = new List<GameObject>();

        /// <summary>
        /// Null while nothing is tracked. It is set on enter and cleared on exit.
        /// </summary>
        private Collider checkingCollider = null;

        [SmartMethod("Method Executed On Trigger Enter")]
        public void OnHit()
        {
            Execute("OnHit");
        }

        [SmartMethod("Method Executed On Trigger Stay")]
        public void OnStay()
        {
            Execute("OnStay");
        }

        [SmartMethod("Method Executed On Trigger Exit")]
        public void OnExit()
        {
            Execute("OnExit");
        }


        private void OnTriggerEnter(Collider other)
        {
            // Other colliders that enter while one is tracked are ignored, including their later
            // exits.
            if (checkingCollider != null)
                return;

            checkingCollider = other;
            OnHit();
        }

        private void OnTriggerStay(Collider other)
        {
            if (checkingCollider == null || checkingCollider != other)
                return;

            OnStay();
        }

        private void OnTriggerExit(Collider other)
        {
            if (checkingCollider == null || checkingCollider != other)
                return;

            checkingCollider = null;
            OnExit();
        }

        public void SetHalo(int haloType, Vector3 size, Vector3 angle)
        {
            // haloType counts from 1: a value of 1 picks Halos[0] and 2 picks Halos[1]. Zero or
            // negative values do nothing.
            if (haloType - 1 < 0)
                return;

            var haloInstanciated = GameObject.Instantiate(Halos[haloType - 1]);
            haloInstanciated.name = NameTemplates.tm_string_halo;
            haloInstanciated.transform.SetParent(this.gameObject.transform);

            // Position, rotation and scale are set after parenting, so they are relative to this
            // object.
            haloInstanciated.transform.localPosition = Vector3.zero;
            haloInstanciated.transform.localRotation = Quaternion.Euler(angle);
            haloInstanciated.transform.localScale = size;
        }

    }
}
