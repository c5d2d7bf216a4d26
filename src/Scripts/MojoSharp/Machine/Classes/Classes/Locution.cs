/*
 * Plays spoken messages for scripts while showing the same id as an on-screen message.
 * PlayLocution stops the current speech, requests the new one through MainThread.Execute and
 * subscribes OnSpeaked, which hides the message, unsubscribes itself and sets the played flag that
 * a waiting call polls. PlayOneShot also records each id in Context.Locutions so it plays only
 * once until Restart clears that record.
 */
using TellaDor.Services;
using TellaDor.Services.Locutions;
using Zenject;

namespace MojoSharp.Machine
{
    public class Locution : Class
    {
        [Inject]
        private IGlobalLocutionService locutionService;

        [Inject]
        private IGUIService guiService;

        /// <summary>
        /// Polled by PlayLocution when wait is true and set by OnSpeaked; reset before each new
        /// play request so an earlier completion does not end the wait.
        /// </summary>
        private bool played = false;

        public Locution(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string locutionToPlay, bool wait", "Play the selected locution. If there's any locution playing, it will stop.")]
        public void Play()
        {
            bool wait = Stack.PopBoolean();
            string locution = Stack.PopString();
            PlayLocution(locution, wait);
        }

        [ClassMethod("void", "string locutionToPlay, bool wait", "Play the selected locution just once. To play it again you have to do a Locution.Restart(). If there's any locution playing, it will stop.")]
        public void PlayOneShot()
        {
            bool wait = Stack.PopBoolean();
            string locution = Stack.PopString();
            if (Context.Locutions.AlreadyPlayed(locution)) return;
            Context.Locutions.SetPlayed(locution);
            PlayLocution(locution, wait);
        }

        [ClassMethod("void", "", "Allow to play again any locution")]
        public void Restart()
        {
            Context.Locutions.Clear();
        }

        [ClassMethod("void", "", "Stop the selected locution")]
        public void Stop()
        {
            locutionService.Stop();
        }

        private void PlayLocution(string id, bool wait)
        {
            if (string.IsNullOrEmpty(id)) return;
            MainThread.Execute(Stop);
            MojoSharp.Utils.ThreadUtils.Sleep(0.1f);
            played = false;
            MainThread.Execute(() => PlayAndShowMessage(id));
            locutionService.OnSpeaked += OnSpeaked;
            if (!wait) return;
            // Only a wait call blocks here, returning once OnSpeaked sets played; without wait the
            // script continues right after subscribing.
            MojoSharp.Utils.ThreadUtils.WaitUntilTrue(ref played, DeltaTime);
        }

        private void PlayAndShowMessage(string id)
        {
            guiService.HideMessage();
            guiService.ShowMessage(id);
            locutionService.Speak(id);
        }

        private void OnSpeaked()
        {
            MainThread.Execute(guiService.HideMessage);
            locutionService.OnSpeaked -= OnSpeaked;
            played = true;
        }

    }
}
