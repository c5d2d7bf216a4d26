/*
 * Lets scripts switch a named trigger on or off by setting the enabled flag of the BoxCollider
 * found on the matching smart object in Context.
 */
using MojoSharp.Context;
using UnityEngine;

namespace MojoSharp.Machine
{
    public class Trigger : Class
    {
        public Trigger(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string triggerName, bool enable", "Set Trigger to enable Status")]
        public void Enable()
        {
            bool status = Stack.PopBoolean();
            var triggerName = Stack.PopString();
            // Status is popped before the name since it was pushed last; after queuing the change
            // the call goes on to WaitUntilNextFrame before returning.
            MainThread.Execute(() => SetEnabled(triggerName, status));
            WaitUntilNextFrame();
        }

        private void SetEnabled(string triggerName, bool status)
        {
            var collider = Context.GetSmartObject(triggerName).GetSmartComponent<BoxCollider>() as BoxCollider;
            collider.enabled = status;
        }
    }
}
