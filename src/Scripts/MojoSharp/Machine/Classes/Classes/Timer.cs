/*
 * Gives scripts a blocking pause and a way to end the exercise: WaitSeconds sleeps the calling
 * thread for the popped time, while FinishExercise queues EndExercise on the training manager
 * through MainThread.Execute.
 */
using TellaDor.Services;
using Zenject;


namespace MojoSharp.Machine
{
    public class Timer : Class
    {
        [Inject]
        private ITrainingManagerSceneService tmService;

        public Timer(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) {}

        [ClassMethod("void", "float seconds", "Wait until continue execution")]
        public void WaitSeconds()
        {
            float time = Stack.PopNumber();
            MojoSharp.Utils.ThreadUtils.Sleep(time);
        }

        [ClassMethod("void", "", "Closes current exercise")]
        public void FinishExercise()
        {
            MainThread.Execute(() => tmService.EndExercise());
        }
    }
}
