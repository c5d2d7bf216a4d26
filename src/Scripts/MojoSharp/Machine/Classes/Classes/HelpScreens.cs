/*
 * Shows and hides special screens through the injected screen service. Numbers are popped in
 * reverse of their listed order, height first and xPos last, because the last argument pushed sits
 * on top of the stack; the resulting rectangle is passed on with the screen id to
 * MainThread.Execute.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

namespace MojoSharp.Machine
{
    public class HelpScreens : Class
    {
        [Inject]
        private ISpecialScreenService specialScreen;

        public HelpScreens(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }
        
        [ClassMethod("void", "number xPos, number yPos, number width, number height", "Play the exercise's video.")]
        public void PlayVideo()
        {
            float height = Stack.PopNumber();
            float width = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            MainThread.Execute(() => specialScreen.ShowScreen(SpecialScreenID.Video, xPos, yPos, width, height));
        }

        [ClassMethod("void", "", "Hide the Video")]
        public void StopVideo()
        {
            MainThread.Execute(() => specialScreen.HideScreen(SpecialScreenID.Video));
        }

        [ClassMethod("void", "number xPos, number yPos, number width, number height", "Play the selected locution. If there's any locution playing, it will stop.")]
        public void Show()
        {
            float height = Stack.PopNumber();
            float witdh = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            // Show and Hide also pop a screen name lying beneath any numbers, parsed without
            // uppercasing, so it must be pushed before xPos and match a SpecialScreenID name as
            // ParseValue compares it.
            SpecialScreenID screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());
            MainThread.Execute(() => specialScreen.ShowScreen(screen, xPos, yPos, witdh, height));
        }

        [ClassMethod("void", "", "Hide the Video")]
        public void Hide()
        {
            SpecialScreenID screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());
            MainThread.Execute(() => specialScreen.HideScreen(screen));
        }
    }
}
