/*
 * Test helpers that parse numbers with the invariant culture, so "1.5" reads the same under any
 * locale, and that parse booleans. They also gather the virtual machine's stack, variable and
 * instruction logs through out parameters.
 */
using System.Collections.Generic;
using System.Globalization;
using MojoSharp.Compilator;
using MojoSharp.Machine;

namespace MojoSharp.Utils
{
    public static class TestUtilities
    {
        public static float Number(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool Boolean(string value)
        {
            return bool.Parse(value);
        }

        public static void GenerateLog(VirtualMachine vm, out List<string> stackLog, out List<string> variablesLog, out List<string> instructionsLog)
        {
            vm.Log(out stackLog, out variablesLog, out instructionsLog);
        }
    }
}
