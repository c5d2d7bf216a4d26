// The project's IDescriptorCreators: a creator that CreatorTemplates finds by reflection (its static Create(GameObject)
// from DescriptorCreators) and asks to build the objects its descriptor describes for the simulator mode.
using TellaDor.SimulatorModes;

public interface IDescriptorCreators
{
    void CreateGOs(Mode mode);
}
