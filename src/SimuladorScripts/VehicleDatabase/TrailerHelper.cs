using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;

namespace VehicleDatabase
{
    using VehicleDatabase.DataModel;

    /// <summary>
    /// Looks up the trailer with the given id in UserData and stores it both as Trailer and as the
    /// base item behind VehicleHelper's variable reads.
    /// </summary>
    public class TrailerHelper : VehicleHelper
    {
        public Trailer Trailer { get; private set; }

        public override void Init(UserData userData, int id)
        {
            this.Trailer = userData.trailers.GetById(id);
            this.item = this.Trailer;
        }
    }
}
