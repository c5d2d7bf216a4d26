/*
 * Builds one prop passenger per place descriptor as soon as it is created and parks them all under
 * an inactive parent. Enable(percentage) moves the first N passengers under an active parent and
 * applies each place's pose, then sends the rest back. Dispose hands every passenger back to the
 * factory. Enumeration yields the passenger array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TellaDor.Services.Passengers
{
    public class PropPassengersCreator : IEnumerable<PassengerDescriptor>
    {
        private readonly IList<PlaceDescriptor> places;
        private readonly IPassengerFactoryService factory;
        private readonly Transform root;

        private PassengerDescriptor[] passengers;
        private readonly int passengersCount;
        private Transform enabledParent;
        private Transform disabledParent;

        /// <summary>
        /// The constructor is private, so this is the only way in, and Create has always run before
        /// the instance is returned.
        /// </summary>
        public static PropPassengersCreator Create(IList<PlaceDescriptor> places, IPassengerFactoryService factory, Transform root)
        {
            var creator = new PropPassengersCreator(places, factory, root);
            creator.Create();
            return creator;
        }

        private PropPassengersCreator(IList<PlaceDescriptor> places, IPassengerFactoryService factory, Transform root)
        {
            this.places = places;
            this.factory = factory;
            this.root = root;
            // Fixed at construction, so later changes to the places list are not reflected.
            this.passengersCount = places.Count;
        }

        private void Create()
        {
            passengers = new PassengerDescriptor[passengersCount];
            enabledParent = TransformUtils.CreateChild(root, "Prop Passengers Enabled");
            disabledParent = TransformUtils.CreateChild(root, "Prop Passengers Disabled");

            enabledParent.SetParent(root);
            disabledParent.SetParent((root));

            // Deactivating the parent hides every passenger placed under it without touching each
            // passenger's own active flag.
            disabledParent.gameObject.SetActive(false);
            
            for (var i = 0; i < passengersCount; i++)
            {
                var placeDescriptor = places[i];
                var passenger = factory.AcquirePropPassenger(placeDescriptor.Type);
                TransformUtils.CopyTransform(passenger.transform, placeDescriptor.transform);
                passenger.gameObject.name = string.Format("Prop_Passenger_{0}", i);
                // Every passenger starts hidden, so nothing shows until Enable is called.
                passenger.transform.SetParent(disabledParent);
                passengers[i] = passenger;
            }
        }

        public void Enable(float percentage)
        {
            // For example, 10 places at 0.37 gives RoundToInt(3.7) = 4, so indices 0–3 are shown
            // and 4–9 hidden. Values outside 0–1 are clamped first.
            percentage = Mathf.Clamp01(percentage);
            var fillSpaces = Mathf.RoundToInt(passengersCount * percentage);

            // Filling always starts from the lowest indices, so the same places fill first at any
            // percentage.
            for (var i = 0; i < fillSpaces; i++)
            {
                Enable(i);
            }

            for (var i = fillSpaces; i < passengersCount; i++)
            {
                Disable(i);
            }
        }

        private void Enable(int index)
        {
            var passenger = passengers[index];
            passenger.transform.SetParent(enabledParent);
            var placeDescriptor = places[index];
            // The pose is applied on every enable, which also records it as the controller's last
            // pose.
            passenger.Animation.Set(placeDescriptor.pose);
        }

        private void Disable(int index)
        {
            var passenger = passengers[index];
            passenger.transform.SetParent(disabledParent);
        }

        public void Dispose()
        {
            for (var i = passengersCount - 1; i >= 0; i--)
            {
                factory.DestroyPassenger(passengers[i]);
            }

            // Enable and enumeration both index this array, so they depend on Dispose not having
            // run.
            passengers = null;
        }

        public IEnumerator<PassengerDescriptor> GetEnumerator()
        {
            // Casting an array that is already of this element type only wraps it for enumeration.
            return passengers.Cast<PassengerDescriptor>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
