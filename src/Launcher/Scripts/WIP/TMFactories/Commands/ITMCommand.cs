using TMCommand;
using TellaDor;
using UnityEngine;

// The project's ITMCommand: the public surface of ScaleItemCommand, which implements it.
public interface ITMCommand
{
    void Execute();
    void Undo();
    void Clear();
}
