/*
 * Keeps the backhoe loader's seat position in step with one button each frame: CheckPosition turns
 * the button state into a seat position, and Update passes it to the loader component only when it
 * differs from the current one.
 */
using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BackhoeLoaderInput : VehicleComponentInput<IBackhoeLoader>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int changeSeatPosID = 273;
        private bool prevValue;
        private bool isInFrontPos = true;

        public override void Update()
        {
            BackhoeLoader.SeatPositionType seatPositionType = CheckPosition();

            if(component.SeatPosition != seatPositionType)
            {
                component.SetSeatPosition(seatPositionType);
            }
        }

        private BackhoeLoader.SeatPositionType CheckPosition()
        {
            // A held button casts to enum value 1 and a released one to 0, so the seat returns to
            // position 0 as soon as the button is let go.
            return (BackhoeLoader.SeatPositionType)(inputService.GetButton(changeSeatPosID) ? 1 : 0);
        }
    }
}
