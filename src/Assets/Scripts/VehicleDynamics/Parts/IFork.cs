// The forklift's fork contract: lift, tilt and shifters driven by input, read by animation, audio and the data bus.
using UnityEngine;

namespace VehicleDynamics
{
    public enum Movement
    {
        UP,
        DOWN,
        L,
        R,
        PITCH_UP,
        PITCH_DOWN
    }

    public interface IFork
    {
        float Lift { get; }
        float Tilt { get; }
        bool IsLifting { get; }
        bool IsTitling { get; }
        bool IsSideShifting { get; }
        bool IsForwardShifting { get; }

        Transform GetFork();
        Transform GetVisual();
        bool IsMoving();
        Movement GetMovement();

        void SetLiftInput(float input);
        void SetTiltInput(float input);
        void SetSideShifter(float input);
        void SetForwardShifter(float input);
    }
}
