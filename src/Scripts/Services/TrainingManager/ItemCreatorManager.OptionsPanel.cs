using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    // The other half of ItemCreatorManager: where an asset's options panel sits under the asset when it is added
    // (the panel is moved to the mouse when it is shown).
    public partial class ItemCreatorManager
    {
        private static readonly Vector3 OptionsPanelOffset = Vector3.zero;
    }
}
