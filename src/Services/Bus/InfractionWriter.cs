using TellaDor.Services.Infraction;

// The project's infraction writer: puts each infraction the service raises on the bus (DataBusKey.Infraction), where
// the HUD's infractions bar reads it.
namespace TellaDor.Services.Bus
{
    public class InfractionWriter : IBusWriter
    {
        private readonly IDataBusService bus;
        private readonly IInfractionService infractionService;

        public static InfractionWriter Create(IDataBusService bus, IInfractionService infractionService)
        {
            return infractionService != null ? new InfractionWriter(bus, infractionService) : null;
        }

        private InfractionWriter(IDataBusService bus, IInfractionService infractionService)
        {
            this.bus = bus;
            this.infractionService = infractionService;
            infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        private void OnInfraction(InfractionEventData data)
        {
            bus.Write(DataBusKey.Infraction, data);
        }

        public void Write() { }

        public void Dispose()
        {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }
    }
}
