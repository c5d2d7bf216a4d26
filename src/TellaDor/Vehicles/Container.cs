/*
 * Holds the serialized list of behaviours for one vehicle and answers type lookups across them in
 * list order. Init must be called before any other member, because ForAll, the lookups and
 * enumeration all read interfaceList, which Init builds from behavioursList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Vehicles
{
    [Serializable]
    public class Container : IContainer, IEnumerable<IUserVehicleBehaviour>
    {
        [SerializeField]
        private BaseUserVehicleBehaviour[] behavioursList;
        private List<IUserVehicleBehaviour> interfaceList;

        public void Init()
        {
            // The list keeps the order and length of behavioursList, and a null serialized entry
            // stays null.
            interfaceList = behavioursList.Select(t => t as IUserVehicleBehaviour).ToList();
        }

        public void ForAll(Action<IUserVehicleBehaviour> action)
        {
            interfaceList.ForEach(action);
        }

        /// <summary>
        /// The first match wins. With two behaviours of the same type, the one earlier in the list
        /// is returned, and null is returned when none match.
        /// </summary>
        public T GetVehicleComponent<T>() where T : class
        {
            foreach (var behaviour in interfaceList)
            {
                var result = behaviour.GetVehicleComponent<T>();
                if (result != null)
                {
                    return result;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Collects every match across all behaviours in list order, and returns an empty array
        /// when none match.
        /// </summary>
        public T[] GetVehicleComponents<T>() where T : class
        {
            var result = new List<T>();
            foreach (var behaviour in interfaceList)
            {
                result.AddRange(behaviour.GetVehicleComponents<T>());
            }
            return result.ToArray();
        }

        public IEnumerator<IUserVehicleBehaviour> GetEnumerator()
        {
            return interfaceList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
