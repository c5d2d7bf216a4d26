// The transfer case of a pickup: 2H/4H/4L range (4L gears the differential down) and the differential lock on the VPP vehicle.
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class TransferController : ITransfer
    {
        private const float LOW_RANGE_RATIO = 2.5f;

        private readonly VPVehicleController vehicleController;
        private readonly float highRangeGearRatio;
        private readonly Differential.Type openType;

        public event Action OnChains;

        public TransferState TransferPosition { get; private set; } = TransferState.TwoH;
        public bool DifferentialBlock { get; private set; }
        public bool TwoH => TransferPosition == TransferState.TwoH;
        public bool FourH => TransferPosition == TransferState.FourH;
        public bool FourL => TransferPosition == TransferState.FourL;

        private TransferController(VPVehicleController vehicleController)
        {
            this.vehicleController = vehicleController;
            highRangeGearRatio = vehicleController.differential.gearRatio;
            openType = vehicleController.differential.type;
        }

        // Only pickups (vehicles fitted with chains) carry a transfer case.
        public static TransferController CreateIfPickup(Vehicle vehicle)
        {
            var controller = vehicle.VehicleBase as VPVehicleController;
            if (vehicle.GetComponent<Chains>() == null || controller == null) return null;
            return new TransferController(controller);
        }

        public void SetTransferInput(TransferState state)
        {
            TransferPosition = state;
            vehicleController.differential.gearRatio = state == TransferState.FourL
                ? highRangeGearRatio * LOW_RANGE_RATIO
                : highRangeGearRatio;
        }

        public void SetDifferentialBlock(bool blocked)
        {
            DifferentialBlock = blocked;
            vehicleController.differential.type = blocked ? Differential.Type.Locked : openType;
        }

        public void SetTwoH(bool value)
        {
            if (value) SetTransferInput(TransferState.TwoH);
        }

        public void SetFourH(bool value)
        {
            if (value) SetTransferInput(TransferState.FourH);
        }

        public void SetFourL(bool value)
        {
            if (value) SetTransferInput(TransferState.FourL);
        }

        public void SetChains()
        {
            OnChains?.Invoke();
        }
    }
}
