using System.IO;

// The project's replay record of the user vehicle's glass: broken and muddy.
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayUserVehicleGlassData : ReplayBaseData
    {
        public bool Broken { get; private set; }
        public bool Mud { get; private set; }

        public ReplayUserVehicleGlassData() { }

        public ReplayUserVehicleGlassData(bool broken, bool mud)
        {
            Broken = broken;
            Mud = mud;
        }

        public override void Read(BinaryReader reader)
        {
            Broken = reader.ReadBoolean();
            Mud = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Broken);
            writer.Write(Mud);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayUserVehicleGlassData;
            return ObjectUtil.IsNotNull(other) && other.Broken == Broken && other.Mud == Mud;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
