// The infractions that do not apply to a vehicle (or a scenery): stored as an asset, read by the infraction service.
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class InfractionFilter : ScriptableObject
    {
        public List<InfractionId> notApplicableInfractions = new List<InfractionId>();
    }
}
