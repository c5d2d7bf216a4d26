/*
 * Gathers the door collections of the main vehicle and of every trailer that has one, and
 * publishes their state to the bus in two ways. A toggle event from any collection rebuilds a flat
 * array of every door's state, main vehicle first, and writes it at once. Write, called
 * separately, publishes the front-door, blocked-door and back-door flags. Dispose unsubscribes
 * from the same collections the constructor subscribed to.
 */
using System.Collections.Generic;
using System.Linq;
using VehicleDynamics;
using TellaDor.Vehicles;
using TellaDor.Services.Dispatcher;

namespace TellaDor.Services.Bus
{
	public class DoorsWriter: IBusWriter
	{
		private IDataBusService bus;
		private IDoorCollection doorsOfMainVehicle;
		private IDoorCollection[] doorsOfTrailers;
		
		private IDoorCollection[] allDoors;
		private bool[] doorsState;
		
		/// <summary>
		/// Returns null only when neither the main vehicle nor any trailer has doors;
		/// doorsOfMainVehicle can still be null when only trailers do.
		/// </summary>
		public static DoorsWriter Create(IDataBusService bus, IVehicleService vehicleService)
		{			
			List<IDoorCollection> collection = new List<IDoorCollection>();
			List<IDoorCollection> trailerCollection = new List<IDoorCollection>();
			
			IUserVehicle vehicle = vehicleService.MainVehicle;
			IDoorCollection doors = vehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
			if (doors != null)
				collection.Add(doors);
			
			foreach (IUserVehicle trailer in vehicleService.Trailers)
			{
				IDoorCollection trailerDoors = trailer.Dynamics.GetInteriorComponent<IDoorCollection>();
				if (trailerDoors != null)
				{
					collection.Add(trailerDoors);
					trailerCollection.Add(trailerDoors);
				}
			}

			if (collection.Count > 0)
			{
				IDoorCollection[] trailersDoors = trailerCollection.ToArray();
				IDoorCollection[] allDoors = collection.ToArray();

				trailerCollection.Clear();
				collection.Clear();
				
				trailerCollection = null;
				collection = null;
				
				return new DoorsWriter(bus, doors, trailersDoors, allDoors);
			}

			return null;
		}

		public DoorsWriter(IDataBusService bus, IDoorCollection doorsOfMainVehicle, IDoorCollection[] doorsOfTrailers, IDoorCollection[] allDoors)
		{
			this.bus = bus;
			this.doorsOfMainVehicle = doorsOfMainVehicle;
			this.doorsOfTrailers = doorsOfTrailers;
			this.allDoors = allDoors;
			// The state array is sized once here; e.g. collections with 2 and 3 doors give five
			// slots, the first collection's doors in slots 0 and 1.
			int numDoors = allDoors.Sum(collection => collection.Count);
			
			doorsState = new bool[numDoors];

			foreach(IDoorCollection iDoorCollection in allDoors)
			{
				iDoorCollection.OnDoorToggled += OnDoorToogle;
			}	
			
			// Runs the handler once so the bus holds the Doors array before any toggle; index 0
			// also makes it write IsTrailerDoorOpen from this Door.
			OnDoorToogle(0, new Door(false));  
		}

		/// <summary>
		/// Every toggle rewrites the whole Doors array; IsTrailerDoorOpen is written only when the
		/// reported index is 0.
		/// </summary>
		private void OnDoorToogle(int index, Door door)
		{
			UpdateDoorsState();
			bus.Write(DataBusKey.Doors, doorsState);
			if (index == 0)
				bus.Write(DataBusKey.IsTrailerDoorOpen, door.IsOpen);
		}

		/// <summary>
		/// Flattens each collection's DoorsState into doorsState in allDoors order; the same array
		/// instance is written to the bus every time.
		/// </summary>
		private void UpdateDoorsState()
		{
			int index = 0;
			foreach(IDoorCollection collection in allDoors)
			{
				foreach(bool state in collection.DoorsState)			
				{
					doorsState[index] = state;
					index++;
				}					
			}
		}

		public void Write()
		{
			// Both flags are false when the main vehicle has no door collection; blocked means
			// either its main or secondary door is blocked.
			bus.Write(DataBusKey.BusFrontDoor, doorsOfMainVehicle != null && doorsOfMainVehicle.IsMainDoorOpen());
            bus.Write(DataBusKey.BlockedDoor, doorsOfMainVehicle != null && (doorsOfMainVehicle.IsMainDoorBlocked || doorsOfMainVehicle.IsSecondaryDoorBlocked));
			
			WriteBackDoor();
		}
		
		private void WriteBackDoor()
		{			
			// The main vehicle's secondary doors count only when it has more than one door; if
			// they are open the trailers are not checked.
			bool isMainDoorOpen = doorsOfMainVehicle != null && doorsOfMainVehicle.DoorsState.Count() > 1 && doorsOfMainVehicle.IsSecondaryDoorsOpen();
			if (isMainDoorOpen)
			{
				bus.Write(DataBusKey.BusBackDoors, true);
				return;
			}
			
			bool isTrailerDoorOpen = false;
			// The break leaves only the inner loop, so later trailers are still scanned, but the
			// result stays true once set.
			for (int i = 0; i < doorsOfTrailers.Length; i++)
			{
				var doors = doorsOfTrailers[i];
				for (int j = 0; j < doors.DoorsState.Length; j++)
				{
					if (doors.DoorsState[j])
					{
						isTrailerDoorOpen = true;
						break;
					}
				}
			}
			bus.Write(DataBusKey.BusBackDoors, isTrailerDoorOpen);
		}

		/// <summary>
		/// Unsubscribing here keeps the collections from calling this writer after it is disposed.
		/// </summary>
		public void Dispose()
		{
			foreach(IDoorCollection iDoorCollection in allDoors)
			{
				iDoorCollection.OnDoorToggled -= OnDoorToogle;
			}
			doorsOfTrailers = null;
			allDoors = null;
		}
	}
}
