// The other half of VehicleInteriorPreset: the placement of each variable interior item the preset applies.
using System.Collections.Generic;
using UnityEngine;

public partial class VehicleInteriorPreset
{
    [SerializeField]
    public List<InteriorData> itemsStatus;
}
