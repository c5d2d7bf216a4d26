using System.Collections.Generic;
using TellaDor.Services.Passengers;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

// The project's scene network messages between the simulator and the instructor station: vehicle identity and
// breakdowns, transform syncs, instructor events, cargo unloads, passengers, infractions, telemetry and traffic lights.
namespace TellaDor.Services.Network.Messages
{
    public class MultipleNetIdentityNetMessage : BaseNetMessage
    {
        public List<NetworkInstanceId> instancesId = new List<NetworkInstanceId>();

        public MultipleNetIdentityNetMessage() { }

        public MultipleNetIdentityNetMessage(List<NetworkInstanceId> instancesId) { this.instancesId = instancesId; }
    }

    public class PIEventNetMessage : BaseNetMessage
    {
        public int actionId;

        public PIEventNetMessage() { }

        public PIEventNetMessage(int actionId) { this.actionId = actionId; }
    }

    public class UnloadCargoNetMessage : BaseNetMessage
    {
        public float addedCargo;
        public CargoType cargoType;

        public UnloadCargoNetMessage() { }

        public UnloadCargoNetMessage(float addedCargo, CargoType cargoType)
        {
            this.addedCargo = addedCargo;
            this.cargoType = cargoType;
        }
    }

    public class MotorVehicleInitNetMessage : BaseNetMessage
    {
        public NetworkInstanceId InstanceId;
        public NetworkInstanceId InstanceGraphicId;
        public string MenuKey;
        public List<Id> VehicleBreakdownsList = new List<Id>();

        public MotorVehicleInitNetMessage() { }

        public MotorVehicleInitNetMessage(NetworkInstanceId instanceId, NetworkInstanceId instanceGraphicId, string menuKey, int breakdownsCount, List<Id> breakdowns)
        {
            InstanceId = instanceId;
            InstanceGraphicId = instanceGraphicId;
            MenuKey = menuKey;
            VehicleBreakdownsList = new List<Id>(breakdownsCount);
            if (breakdowns != null)
                VehicleBreakdownsList.AddRange(breakdowns);
        }
    }

    public class PiecesPassengerData
    {
        public NetworkInstanceId PassengerId;
        public int Length;
        public List<NetworkInstanceId> PiecesPassengerId = new List<NetworkInstanceId>();
        public bool status;
    }

    public class PiecesPassengersNetMessage : BaseNetMessage
    {
        public int Length;
        public List<PiecesPassengerData> PiecesPassengersNetIds = new List<PiecesPassengerData>();

        public PiecesPassengersNetMessage() { }

        public PiecesPassengersNetMessage(List<PiecesPassengerData> piecesPassengers, int length)
        {
            PiecesPassengersNetIds = piecesPassengers;
            Length = length;
        }
    }

    public class InfractionNetData
    {
        public int infractionId;
        public int categoryId;
        public string locution;
    }

    /// <summary>The last infraction raised in the simulator, for the instructor station.</summary>
    public class InfractionNetMessage : BaseNetMessage
    {
        public InfractionNetData Data = new InfractionNetData();

        public void AddData(int infractionId, int categoryId, string locution)
        {
            Data = new InfractionNetData() { infractionId = infractionId, categoryId = categoryId, locution = locution };
        }
    }

    /// <summary>Telemetry values by telemetry id.</summary>
    public class TelemetryNetMessage : BaseNetMessage
    {
        public List<int> ids = new List<int>();
        public List<float> values = new List<float>();

        public void AddData(int id, float value)
        {
            int index = ids.IndexOf(id);
            if (index >= 0)
            {
                values[index] = value;
                return;
            }
            ids.Add(id);
            values.Add(value);
        }

        public Dictionary<int, float> GetData()
        {
            Dictionary<int, float> data = new Dictionary<int, float>(ids.Count);
            for (int i = 0; i < ids.Count && i < values.Count; i++)
                data[ids[i]] = values[i];
            return data;
        }
    }

    public class TrafficLightNetMessage : BaseNetMessage
    {
        public int trafficLightId;
        public TSTrafficLight.LightType lightOn;
        public int timer;
        public int rotX;
    }
}
