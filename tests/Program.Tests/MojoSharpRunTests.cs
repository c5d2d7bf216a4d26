using System;
using System.Diagnostics;
using System.Threading;
using MojoSharp;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using MojoSharp.Parseator.Report;
using MojoSharp.SmartObjects;
using UnityEngine.StandIn;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class MojoSharpRunTests
    {
        // The VM runs a script on a worker thread; wait for its effect on the exercise's shared context.
        private static void WaitFor(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(5)) Thread.Sleep(10);
        }

        private static (MojoManager, VirtualMachine) Machine()
        {
            var go = new GameObject("MojoManager");
            go.AddComponent<MainThreadHelper>();
            go.AddComponent<MojoManager>();
            return (UnityEngine.Object.FindObjectOfType<MojoManager>(), new VirtualMachine());
        }

        [Fact]
        public void CompiledScriptSetsAGlobalVariableAndAdvancesAnObjective()
        {
            var (manager, vm) = Machine();
            try
            {
                vm.Run(new Compiler().Compile(
                    "gvar laps.\n laps = (2 + 3)\n Objective.Declare(\"park\", 2)\n Objective.Increase(\"park\")"));

                var context = manager.Context;
                WaitFor(() => context.Objectives.GetValue("park")?.CurrentValue == 1);

                Assert.Equal("5", context.Variables.Get("laps"));
                Assert.Equal(1, context.Objectives.GetValue("park").CurrentValue);
            }
            finally
            {
                vm.Destroy();
                UnityEngine.Object.DestroyImmediate(manager.gameObject);
            }
        }

        [Fact]
        public void IfRunsItsBlockOnlyWhenTheConditionHolds()
        {
            var (manager, vm) = Machine();
            try
            {
                vm.Run(new Compiler().Compile(
                    "Objective.Declare(\"a\", 1)\n Objective.Declare(\"b\", 1)\n" +
                    "if (3 > 4)\n Objective.Increase(\"a\")\n endif\n" +
                    "if (4 > 3)\n Objective.Increase(\"b\")\n endif\n" +
                    "Objective.Declare(\"end\", 1)"));

                var context = manager.Context;
                WaitFor(() => context.Objectives.Contains("end"));

                Assert.Equal(0, context.Objectives.GetValue("a").CurrentValue);
                Assert.Equal(1, context.Objectives.GetValue("b").CurrentValue);
            }
            finally
            {
                vm.Destroy();
                UnityEngine.Object.DestroyImmediate(manager.gameObject);
            }
        }

        [Fact]
        public void TriggerRunsItsScriptAtMostOncePerFrame()
        {
            var (manager, _) = Machine();
            var trigger = new GameObject("Gate").AddComponent<SmartTrigger>();
            try
            {
                trigger.AddMethod("OnHit", new Compiler().Compile("Objective.Declare(\"hits\", 9)\n Objective.Increase(\"hits\")"));
                Player.Run(1);

                trigger.OnHit();
                trigger.OnHit();
                Player.Run(1);
                trigger.OnHit();

                var hits = (Func<int?>)(() => manager.Context.Objectives.GetValue("hits")?.CurrentValue);
                WaitFor(() => hits() == 2);
                Thread.Sleep(200);
                Assert.Equal(2, hits());
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(trigger.gameObject);
                UnityEngine.Object.DestroyImmediate(manager.gameObject);
            }
        }

        [Fact]
        public void ReportFlagsAVariableUsedWithoutDeclaration()
        {
            // (A script whose parse throws, e.g. "var x.\n y = 2", gets no list at all: see the report.)
            var report = ParseReporter.Report("y = 2\n var x.\n x = 1");

            var undeclared = Assert.Single(report.CodeReport.UndeclaredVariables);
            Assert.Equal("y", undeclared.VariableName);
            Assert.Equal(1, undeclared.LineNumber);
            Assert.False(report.CodeReport.Success);
        }
    }
}
