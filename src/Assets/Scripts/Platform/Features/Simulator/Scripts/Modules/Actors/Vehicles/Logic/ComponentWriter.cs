/*
 * Creates a bus writer bound to one interior component of a vehicle, with each subclass naming
 * itself as TClass so the static factories return its own type. Create returns null when the
 * vehicle lacks the component. CreateWithFirstFound tries each user vehicle in enumeration order
 * and keeps the first writer made.
 */
using System.Collections.Generic;
using VehicleDynamics;
using TellaDor.Vehicles;

namespace TellaDor.Services.Bus
{
	public abstract class ComponentWriter<TComponent, TClass> where TClass : ComponentWriter<TComponent,TClass>,  new ()
	{
		protected TComponent component;
		protected IDataBusService bus;
		
		/// <summary>
		/// Private, yet callable on the new instance because Create is declared in this same class.
		/// </summary>
		private void Inject(IDataBusService bus, TComponent component)
		{
			this.component = component;
			this.bus = bus;
		}
		
		public static TClass Create(IDataBusService bus, IVehicle vehicle)
		{
			var comp = vehicle.GetInteriorComponent<TComponent>();
			if (comp != null)
			{
				TClass instance = new TClass();
				instance.Inject(bus, comp);
				return instance;
			}
			return default(TClass);
		}
		
		public static TClass CreateWithFirstFound(IDataBusService bus, IEnumerable<IUserVehicle> userVehicles)
		{
			foreach (IUserVehicle userVehicle in userVehicles)
			{
				var writer = Create(bus, userVehicle.Dynamics);
				if (writer != null)
					return writer;
			}
			return default(TClass);
		}
	}
}
