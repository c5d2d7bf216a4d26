/*
 * Operand stack for the machine that stores every value as a string and converts it back when
 * popped. Init clears any earlier stack before creating a new one.
 */
using System.Collections.Generic;


namespace MojoSharp.Machine
{
    public class Stack : IVirtualMachineComponent
    {
        private System.Collections.Generic.Stack<string> stack;

        public void Init()
        {
            Destroy();
            stack = new System.Collections.Generic.Stack<string>();
        }

        public int Count()
        {
            return stack.Count;
        }

        public void Push(string o)
        {
            stack.Push(o);
        }

        public void Push(object o)
        {
            // Objects are stored through ToString. For example, the float 2.5 goes in as "2.5",
            // and PopNumber parses it back.
            Push(o.ToString());
        }

        public object Pop()
        {
            // Popping an empty stack returns null instead of throwing.
            return stack.Count > 0 ? stack.Pop() : null;
        }

        public string PopString()
        {
            return (string)Pop();
        }

        public float PopNumber()
        {
            return float.Parse(PopString());
        }

        public bool PopBoolean()
        {
            return bool.Parse(PopString());
        }

        public void Clear()
        {
            stack.Clear();
        }

        public void Destroy()
        {
            stack?.Clear();
            stack = null;
        }

        public List<string> Log()
        {
            List<string> message = new List<string>();

            // The log gives the count first, then the values from top to bottom, which is the
            // order Stack enumerates them.
            message.Add($"{Count()}");

            foreach(var current in stack)
            {
                message.Add(current);
            }

            return message;
        }
    }
}
