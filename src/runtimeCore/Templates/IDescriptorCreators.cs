using TellaDor.SimulatorModes;

/// <summary>
/// A creator of the objects a descriptor on a prefab describes (graphics, materials, plates, wheel pivots...), which
/// CreatorTemplates finds by reflection, makes from a game object (its static Create) and runs for a mode.
/// </summary>
public interface IDescriptorCreators
{
    void CreateGOs(Mode mode);
}
