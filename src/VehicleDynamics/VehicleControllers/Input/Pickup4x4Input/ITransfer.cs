using System;

// The project's 4x4 transfer case (pickups): the selected range, the differential lock, and the chains request.
namespace VehicleDynamics
{
    public enum TransferState
    {
        TwoH,
        FourH,
        FourL
    }

    public interface ITransfer
    {
        event Action OnChains;

        TransferState TransferPosition { get; }
        bool DifferentialBlock { get; }
        bool TwoH { get; }
        bool FourH { get; }
        bool FourL { get; }

        void SetTransferInput(TransferState state);
        void SetDifferentialBlock(bool blocked);
        void SetTwoH(bool value);
        void SetFourH(bool value);
        void SetFourL(bool value);
        void SetChains();
    }
}
