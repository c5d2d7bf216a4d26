// The project's MojoSharp byte code: the id of each instruction of the VirtualMachine.
namespace MojoSharp.Machine
{
    public enum InstructionId
    {
        Push,
        CallMethod,
        BinaryOperation,
        UnaryOperation,
        Declare,
        GlobalDeclare,
        Get,
        Set,
        JumpIfFalse
    }
}
