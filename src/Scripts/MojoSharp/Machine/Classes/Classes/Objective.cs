/*
 * Lets scripts declare and adjust counted objectives kept in Context.Objectives; each method only
 * pops its arguments and delegates, with no MainThread.Execute involved.
 */
using Zenject;

namespace MojoSharp.Machine
{
    public class Objective : Class
    {
        public Objective(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string objectiveId", "Increase the Objective punctuation by one")]
        public void Increase()
        {
            string objectiveId = Stack.PopString();
            Context.Objectives.Increase(objectiveId);
        }

        [ClassMethod("void", "string objectiveId", "Decrease the Objective punctuation by one")]
        public void Decrease()
        {
            string objectiveId = Stack.PopString();
            Context.Objectives.Decrease(objectiveId);
        }

        [ClassMethod("void", "string objectiveId, number goalValue", "Declare new Objective with goalValue repetitions")]
        public void Declare()
        {
            // The goal is popped before the id because it was pushed last; the cast truncates, so
            // 2.9 becomes 2 and -1.5 becomes -1.
            int goalvalue = (int)Stack.PopNumber();
            string objectiveId = Stack.PopString();
            Context.Objectives.Declare(objectiveId, goalvalue);
        }
    
    }
}
