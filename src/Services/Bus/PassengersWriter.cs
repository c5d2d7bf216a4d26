/*
 * Turns passenger service events into stop-request flags on the data bus, one boolean per
 * passenger type for Common and Handicapped. A stop request sets its flag. A release or a
 * completed unboarding clears it, and a release-all event clears both flags. All writes happen
 * inside the event handlers, so Write does nothing. Dispose detaches the four handlers, which is
 * what stops further bus writes.
 */
using System;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class PassengersWriter : IBusWriter
    {
        IDataBusService bus;
        IPassengersService passengersService;
        
        /// <summary>
        /// Returns null when there is no passenger service, so callers must handle a null writer;
        /// the bus argument is not checked.
        /// </summary>
        public static PassengersWriter Create(IDataBusService bus, IPassengersService pasService)
        {
            if (pasService != null)
                return new PassengersWriter(bus, pasService);

            return null;
        }

        private PassengersWriter(IDataBusService bus, IPassengersService pasService)
        {
            this.bus = bus;
            this.passengersService = pasService;

            // Subscribing in the constructor ties the writer to the service for its lifetime, so
            // Dispose is required to detach it.
            this.passengersService.OnUnboardPassengersRequest += OnStopRequest;
            this.passengersService.OnReleaseUnboardPassengersRequest += OnReleaseStopRequest;
            // Completed unboarding reuses the release handler, so the flag for that type also
            // clears once passengers are off.
            this.passengersService.OnUnboardingCompleted += OnReleaseStopRequest;
            this.passengersService.OnReleaseAllPassengersRequests += OnReleaseAllPassengersRequests;
        }

        /// <summary>
        /// A passenger type other than Common or Handicapped writes nothing.
        /// </summary>
        void OnReleaseStopRequest(TellaDor.Services.Passengers.PassengerType passengerType)
        {
            if (passengerType.Equals(TellaDor.Services.Passengers.PassengerType.Common))
                WriteStatus(DataBusKey.StopRequestedByCommon, false);

            if (passengerType.Equals(TellaDor.Services.Passengers.PassengerType.Handicapped))
                WriteStatus(DataBusKey.StopRequestedByHandicapped, false);
        }

        void OnStopRequest(TellaDor.Services.Passengers.PassengerType passengerType)
        {
            if (passengerType.Equals(TellaDor.Services.Passengers.PassengerType.Common))
                WriteStatus(DataBusKey.StopRequestedByCommon, true);

            if (passengerType.Equals(TellaDor.Services.Passengers.PassengerType.Handicapped))
                WriteStatus(DataBusKey.StopRequestedByHandicapped, true);
        }
        
        private void OnReleaseAllPassengersRequests()
        {
            OnReleaseStopRequest(TellaDor.Services.Passengers.PassengerType.Common);
            OnReleaseStopRequest(TellaDor.Services.Passengers.PassengerType.Handicapped);
        }

        private void WriteStatus(DataBusKey dataBusKey, bool status)
        {
            bus.Write(dataBusKey, status);
        }

        /// <summary>
        /// Does nothing because the flags are pushed on events, not polled.
        /// </summary>
        public void Write() { }

        public void Dispose
        (){
            passengersService.OnUnboardPassengersRequest -= OnStopRequest;
            passengersService.OnReleaseUnboardPassengersRequest -= OnReleaseStopRequest;
            passengersService.OnUnboardingCompleted -= OnReleaseStopRequest;
            passengersService.OnReleaseAllPassengersRequests -= OnReleaseAllPassengersRequests;
        }

    }
}
