/*
 * Spawn-point smart object that forwards each trigger enter, stay and exit event, from any
 * collider, to the matching script entry point.
 */
using MojoSharp.SmartObjects.Attributes;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.SmartObjects
{
    public class SmartSpawnPoint : SmartObject
    {
        [SmartMethod("Method Executed On SpawnPoint Enter")]
        public void OnEnter()
        {
            Execute("OnEnter");
        }

        [SmartMethod("Method Executed On SpawnPoint Stay")]
        public void OnStay()
        {
            Execute("OnStay");
        }

        [SmartMethod("Method Executed On SpawnPoint Exit")]
        public void OnExit()
        {
            Execute("OnExit");
        }

        /// <summary>
        /// No collider filtering is done here, so every overlapping collider fires its own
        /// callbacks, unlike SmartTrigger.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            OnEnter();
        }

        private void OnTriggerStay(Collider other)
        {
            OnStay();
        }

        private void OnTriggerExit(Collider other)
        {
            OnExit();
        }
    }
}
