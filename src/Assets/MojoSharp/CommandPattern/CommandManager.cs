/*
 * Keeps an undo/redo history of commands in two stacks. Execute runs a command, records it for
 * undo and empties the redo history. Undo and Redo move the top command from one stack to the
 * other, reversing it or running it again.
 */
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TMCommand
{
    public class CommandManager : MonoBehaviour
    {
        Stack<ITMCommand> undoStack = new Stack<ITMCommand>();
        Stack<ITMCommand> redoStack = new Stack<ITMCommand>();

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                ITMCommand currentCommand = undoStack.Pop();
                currentCommand.Undo();
                redoStack.Push(currentCommand);
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                ITMCommand currentCommand = redoStack.Pop();
                currentCommand.Execute();
                undoStack.Push(currentCommand);
            }
        }

        public void Execute(ITMCommand command)
        {
            command.Execute();
            undoStack.Push(command);
            // A new command starts a new history branch, so pending redo commands are dropped here
            // instead of being kept.
            ClearStack(redoStack);
        }

        void ClearStack(Stack<ITMCommand> stack)
        {
            while (stack.Count > 0)
            {
                // Each discarded command has Clear called on it as it is popped.
                ITMCommand currentCommand = stack.Pop();
                currentCommand.Clear();
            }
        }
    }




}
