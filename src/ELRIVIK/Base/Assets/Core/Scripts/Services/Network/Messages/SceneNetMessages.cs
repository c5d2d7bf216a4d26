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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(instancesId.Count);
            foreach (NetworkInstanceId id in instancesId)
                writer.Write(id);
        }

        public override void Deserialize(NetworkReader reader)
        {
            int count = reader.ReadInt32();
            instancesId = new List<NetworkInstanceId>(count);
            for (int i = 0; i < count; i++)
                instancesId.Add(reader.ReadNetworkId());
        }
    }

    public class PIEventNetMessage : BaseNetMessage
    {
        public int actionId;

        public PIEventNetMessage() { }

        public PIEventNetMessage(int actionId) { this.actionId = actionId; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(actionId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            actionId = reader.ReadInt32();
        }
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(addedCargo);
            writer.Write((int)cargoType);
        }

        public override void Deserialize(NetworkReader reader)
        {
            addedCargo = reader.ReadSingle();
            cargoType = (CargoType)reader.ReadInt32();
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(InstanceId);
            writer.Write(InstanceGraphicId);
            writer.Write(MenuKey);
            writer.Write(VehicleBreakdownsList.Count);
            foreach (Id breakdown in VehicleBreakdownsList)
                writer.Write((int)breakdown);
        }

        public override void Deserialize(NetworkReader reader)
        {
            InstanceId = reader.ReadNetworkId();
            InstanceGraphicId = reader.ReadNetworkId();
            MenuKey = reader.ReadString();
            int count = reader.ReadInt32();
            VehicleBreakdownsList = new List<Id>(count);
            for (int i = 0; i < count; i++)
                VehicleBreakdownsList.Add((Id)reader.ReadInt32());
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Length);
            writer.Write(PiecesPassengersNetIds.Count);
            foreach (PiecesPassengerData data in PiecesPassengersNetIds)
            {
                writer.Write(data.PassengerId);
                writer.Write(data.Length);
                writer.Write(data.PiecesPassengerId.Count);
                foreach (NetworkInstanceId piece in data.PiecesPassengerId)
                    writer.Write(piece);
                writer.Write(data.status);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            Length = reader.ReadInt32();
            int count = reader.ReadInt32();
            PiecesPassengersNetIds = new List<PiecesPassengerData>(count);
            for (int i = 0; i < count; i++)
            {
                PiecesPassengerData data = new PiecesPassengerData();
                data.PassengerId = reader.ReadNetworkId();
                data.Length = reader.ReadInt32();
                int pieces = reader.ReadInt32();
                for (int j = 0; j < pieces; j++)
                    data.PiecesPassengerId.Add(reader.ReadNetworkId());
                data.status = reader.ReadBoolean();
                PiecesPassengersNetIds.Add(data);
            }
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Data.infractionId);
            writer.Write(Data.categoryId);
            writer.Write(Data.locution);
        }

        public override void Deserialize(NetworkReader reader)
        {
            Data = new InfractionNetData() { infractionId = reader.ReadInt32(), categoryId = reader.ReadInt32(), locution = reader.ReadString() };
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(ids.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                writer.Write(ids[i]);
                writer.Write(values[i]);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            int count = reader.ReadInt32();
            ids = new List<int>(count);
            values = new List<float>(count);
            for (int i = 0; i < count; i++)
            {
                ids.Add(reader.ReadInt32());
                values.Add(reader.ReadSingle());
            }
        }
    }

    public class TrafficLightNetMessage : BaseNetMessage
    {
        public int trafficLightId;
        public TSTrafficLight.LightType lightOn;
        public int timer;
        public int rotX;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(trafficLightId);
            writer.Write((int)lightOn);
            writer.Write(timer);
            writer.Write(rotX);
        }

        public override void Deserialize(NetworkReader reader)
        {
            trafficLightId = reader.ReadInt32();
            lightOn = (TSTrafficLight.LightType)reader.ReadInt32();
            timer = reader.ReadInt32();
            rotX = reader.ReadInt32();
        }
    }
}
