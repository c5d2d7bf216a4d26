/*
 * Forwards driver-state levels from scripts to the injected camera service: each method pops one
 * string, uppercases it, parses it into BreathalyzerLevel or TirednessLevel and passes the parsed
 * value to MainThread.Execute wrapped in a lambda.
 */
using TellaDor.Services;
using Zenject;
using System;

namespace MojoSharp.Machine
{
    public class Driver : Class
    {
        [Inject]
        private IAWSCameraService cameraService;

        public Driver(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string breathalyzerLevel", "Set the selected Weather. Values: NONE - LOW - MEDIUM - HIGH")]
        public void SetBreathalyzerLevel()
        {
            // Input such as "low" reaches ParseValue as "LOW".
            BreathalyzerLevel level = EnumUtils.ParseValue<BreathalyzerLevel>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => cameraService.OnBreathalyerLevel(level));
        }
        [ClassMethod("void", "string tirednessLevel", "Set the selected Weather. Values: NONE - MEDIUM - HIGH")]
        public void SetTirednessLevel()
        {
            TirednessLevel level = EnumUtils.ParseValue<TirednessLevel>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => cameraService.OnTirednessLevel(level));
        }
    }
}
