// Stand-in for Vehicle Physics Pro (VehiclePhysics): the data bus, its channels and the value ids the project reads and writes.
namespace VehiclePhysics
{
    // Channels of the data bus.
    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
        public const int Settings = 2;
        public const int Count = 3;
    }

    // Ids in Channel.Input. Pedals and steering in 1/10000 units, gears as integers, key -1 off / 0 on / 1 start.
    public static class InputData
    {
        public const int Steer = 0;
        public const int Throttle = 1;
        public const int Brake = 2;
        public const int Handbrake = 3;
        public const int Clutch = 4;
        public const int ManualGear = 5;
        public const int AutomaticGear = 6;
        public const int GearShift = 7;
        public const int Retarder = 8;
        public const int Key = 9;
        public const int Count = 16;
    }

    // Same ids under the names some callers use.
    public static class Inputs
    {
        public const int Steering = InputData.Steer;
        public const int Throttle = InputData.Throttle;
        public const int Brake = InputData.Brake;
        public const int Handbrake = InputData.Handbrake;
        public const int Clutch = InputData.Clutch;
        public const int Key = InputData.Key;
    }

    // Ids in Channel.Vehicle. Speed in m/s * 1000, rpm * 1000, torque and power * 1000, flags 0/1.
    public static class VehicleData
    {
        public const int Speed = 0;
        public const int EngineRpm = 1;
        public const int EngineStalled = 2;
        public const int EngineWorking = 3;
        public const int EngineLoad = 4;
        public const int EngineTorque = 5;
        public const int EnginePower = 6;
        public const int EngineFuelRate = 7;
        public const int AbsEngaged = 8;
        public const int AsrEngaged = 9;
        public const int EscEngaged = 10;
        public const int TcsEngaged = 11;
        public const int GearboxGear = 12;
        public const int GearboxMode = 13;
        public const int GearboxShifting = 14;
        public const int Count = 32;
    }

    // Ids in Channel.Settings.
    public static class SettingsData
    {
        public const int Count = 16;
    }

    // Ids of the extra inputs of the bulldozer controller (Channel.Input).
    public static class VPData
    {
        public enum Ids { IdleControlInput = 10, DeceleratorInput = 11 }
    }

    // The bus itself: one int array per channel.
    public class DataBus
    {
        public readonly int[][] bus;

        public DataBus()
        {
            bus = new int[Channel.Count][];
            bus[Channel.Input] = new int[InputData.Count];
            bus[Channel.Vehicle] = new int[VehicleData.Count];
            bus[Channel.Settings] = new int[SettingsData.Count];
        }

        public int Get(int channel, int id) => bus[channel][id];

        public int[] Get(int channel) => bus[channel];

        public void Set(int channel, int id, int value) => bus[channel][id] = value;
    }
}
