using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using VehicleDynamics;
using Zenject;

namespace Program.Tests
{
    // The instructor station as a second program instance: `dotnet Program.Tests.dll pi` boots the PI product as the start
    // does and does what its FSM does (Instructor mode as SetSimulatorModeAction, StartNetAction to the simulator on this
    // machine, the simulation scene); it then runs the commands read on stdin and answers on stdout (`exceptions`: those logged
    // since the boot, whose own are the README's, the server's objects it failed to copy and the commands it sent without authority).
    public static class NetInstructorProcess
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || args[0] != "pi") return 1;
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace("value=\"ObrirexCar\"", "value=\"ObrirexCarPI\""));
            var commands = new BlockingCollection<string>();
            new System.Threading.Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.Add("quit"); }) { IsBackground = true }.Start();

            DiContainer project = StartTests.Boot(data);
            var exceptions = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => { if (type == LogType.Exception || condition.StartsWith("Failed to spawn") || condition.StartsWith("Trying to send command")) exceptions.Add(condition + " " + stack.Split('\n')[0].Trim()); };
            project.Resolve<ISimulatorModes>().Mode = Mode.Instructor;
            var net = project.Resolve<INetworkService>();
            net.SetSimulationAddress("127.0.0.1", "7777");
            net.StartNetwork();
            SceneManager.LoadScene(1, LoadSceneMode.Single);
            Player.Run(2);
            DiContainer scene = UnityEngine.Object.FindObjectsOfType<SceneContext>().Single().Container;
            var orchestrator = scene.Resolve<IOrchestrator>();
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 60 && !orchestrator.OrchestratorReady;) { Player.Run(1); System.Threading.Thread.Sleep(2); }
            var sessionTime = project.Resolve<SMKTimeManager>();
            sessionTime.InitializeExercise();
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 10 && sessionTime.GetCurrentTime() == 0;) { Player.Run(1); System.Threading.Thread.Sleep(2); }
            var context = project.Resolve<IContextService>();
            project.Resolve<INetworkMessageService>().onNetError += error => Say("error " + error);
            scene.Resolve<TellaDor.Services.Infraction.IInfractionService>().SubscribeAnyInfraction(e => Say("infraction " + e.Id + " " + e.LocutionKey));
            Say("ready " + orchestrator.OrchestratorReady + " " + context.GetVariableValue<string>("VEHICLE_TYPE_SIM"));
            while (true)
            {
                while (commands.TryTake(out string command))
                {
                    if (command == "quit") { Directory.Delete(Path.GetFullPath(Path.Combine(data, "../..")), true); return 0; }
                    var vehicles = scene.Resolve<IVehicleService>();
                    if (command.StartsWith("telemetry "))
                    {
                        var id = (TelemetryId)typeof(TelemetryId).GetField(command.Substring(10)).GetValue(null);
                        Say(project.Resolve<IGlobalTelemetryService>().TryGetValue(id, out float value) ? value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "none");
                    }
                    if (command.StartsWith("press "))
                    {
                        // The instructor presses a panel button (HCOM_PI_Value) that carries the action.
                        var button = new GameObject("PIButton");
                        var descriptor = button.AddComponent<HDES_PI_Value>();
                        descriptor.actionId = int.Parse(command.Substring(6));
                        var component = button.AddComponent<HCOM_PI_Value>();
                        scene.InjectGameObject(button);
                        component.InitializeComponent(null, descriptor);
                        component.OnPointerClick(null);
                    }
                    if (command == "time")
                        Say("time " + sessionTime.GetCurrentTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (command == "exceptions")
                        Say("exceptions" + string.Concat(exceptions.Distinct().Select(e => " | " + e)));
                    if (command == "light")
                        Say("light " + UnityEngine.Object.FindObjectOfType<LogicTrafficLight>().LightOn());
                    if (command == "trailer") // the copy of the simulator's semitrailer (the PI's own pieces are its authority)
                        Say("trailer " + UnityEngine.Object.FindObjectsOfType<TransformSync>().FirstOrDefault(s => s.name.StartsWith("TrailerModel") && !s.hasAuthority)?.transform.position);
                    if (command == "vehicle")
                        Say(vehicles.RemoteMotorVehicle == null ? "no vehicle" : vehicles.RemoteStaticInfo.MenuKey + " " + vehicles.RemoteMotorVehicle.GraphicVehicle.name + " " + vehicles.RemoteMotorVehicle.GraphicVehicle.transform.position);
                }
                Player.Run(1);
                System.Threading.Thread.Sleep(5);
            }
        }

        static void Say(string line) => Console.WriteLine("[PI] " + line);

        // Starts the instructor station beside this test process; its answers go into the queue.
        internal static Process Start(BlockingCollection<string> answers)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + typeof(NetInstructorProcess).Assembly.Location + "\" pi")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            Process process = Process.Start(info);
            process.OutputDataReceived += (_, e) => { if (e.Data != null && e.Data.StartsWith("[PI] ")) answers.Add(e.Data.Substring(5)); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        // Runs this process's frames until the instructor station answers (a minute at most).
        internal static string Wait(BlockingCollection<string> answers, int frames = int.MaxValue)
        {
            for (var (i, clock) = (0, Stopwatch.StartNew()); i < frames && clock.Elapsed.TotalSeconds < 60; i++)
            {
                if (answers.TryTake(out string answer)) return answer;
                Player.Run(1);
                System.Threading.Thread.Sleep(5);
            }
            return null;
        }
    }
}
