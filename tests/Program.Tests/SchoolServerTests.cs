using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.EventLog;
using TellaDor.HUD;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Interop;
using TellaDor.Services.Statistics;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Behind the licence check, the product FSM's interop actions ask the school server through the interop service the
    // start binds; the server is the Socrates stand-in over a store this test fills.
    public class SchoolServerTests : IDisposable
    {
        private readonly string store = Directory.CreateTempSubdirectory("socrates").FullName;
        private DiContainer project;
        private IContextService context;

        public SchoolServerTests()
        {
            Booted(StartTests.Boot(TestData.Folder));
            Environment.SetEnvironmentVariable("SOCRATES_STORE", store);
            Write("Students/111.xml", "<LoginResponse><StudentProfile><STUDENT_NAME>Ana</STUDENT_NAME><STUDENT_ID>7</STUDENT_ID>" +
                "</StudentProfile><freeExercise id='F1' name='Free'/><exercises><Course id='C1'><Exercise id='E1' type='1' calification='-1'/>" +
                "</Course></exercises></LoginResponse>");
        }

        // What CheckSimAction leaves in the context of the booted program after a passed licence check.
        private void Booted(DiContainer booted)
        {
            (project, context) = (booted, booted.Resolve<IContextService>());
            var simulator = ScriptableObject.CreateInstance<SimulatorInfo>();
            (simulator.SerialNumber, simulator.HWID, simulator.IP) = ("SN1", "HW1", "127.0.0.1");
            context.CurrentSimulatorInfo = simulator;
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SOCRATES_STORE", null);

        private void Write(string name, string text)
        {
            string path = Path.Combine(store, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // A state running the action, leaving by each event to a state of the same name.
        private PlayMakerFSM Run<T>(Action<T> setup, params string[] events) where T : FsmStateAction, new()
        {
            var go = new GameObject(typeof(T).Name);
            var fsm = go.AddComponent<PlayMakerFSM>();
            FsmState state = fsm.Fsm.AddState("Action");
            state.AddAction(setup);
            foreach (string name in events)
            {
                state.AddTransition(name, name);
                fsm.Fsm.AddState(name);
            }
            go.AddComponent<FsmInjector>();
            project.InjectGameObject(go);
            Player.Run(2);
            UnityEngine.Object.Destroy(go);
            return fsm;
        }

        private PlayMakerFSM Login(string cpf)
        {
            context.CurrentStudent.CPF = cpf;
            return Run<LoginAction>(a =>
            {
                (a.SuccessEvent, a.ScheduledEvent, a.LoginErrorEvent) = (FsmEvent.GetFsmEvent("Menu"), FsmEvent.GetFsmEvent("Exercise"), FsmEvent.GetFsmEvent("Error"));
                (a.loginResultCode, a.loginResultMessage, a.loginGroupErrorCode, a.loginErrorCode) = (new FsmInt(), new FsmString(), new FsmString(), new FsmString());
                (a.LoginResponse, a.LoginError) = (new FsmObject(), new FsmObject());
            }, "Menu", "Exercise", "Error");
        }

        private PlayMakerFSM ExerciseInfo(string exerciseId)
        {
            context.SetVariableValue("ExerciseID", exerciseId);
            return Run<ExerciseInfoAction>(a =>
            {
                (a.eventSendToConfirmation, a.eventSendToConfiguration) = (FsmEvent.GetFsmEvent("Confirmation"), FsmEvent.GetFsmEvent("Configuration"));
                (a.eventError, a.eventDownloadTMError) = (FsmEvent.GetFsmEvent("Error"), FsmEvent.GetFsmEvent("DownloadError"));
                (a.IsTeachingPlan, a.ExerciseMultivalueResponse, a.storeInteropResultsIn) = (new FsmBool(), new FsmObject(), new FsmObject("Popup"));
            }, "Confirmation", "Configuration", "Error", "DownloadError");
        }

        // Job 1: a student with a free practice goes to the menu, one with a scheduled exercise puts its translated
        // settings into the context, an unknown student ends in the error popup.
        [Fact]
        public void LoginGoesToTheMenuTheScheduledExerciseOrTheErrorPopup()
        {
            Write("Students/222.xml", "<LoginResponse><scheduledExercise><ExerciseConfig><ExerciseID>E2</ExerciseID><SessionID>S9</SessionID>" +
                "<Scenario>5</Scenario><DayTime>19</DayTime></ExerciseConfig></scheduledExercise></LoginResponse>");

            Assert.Equal("Menu", Login("111").Fsm.ActiveStateName);
            Assert.Equal(("Ana", "1"), (context.CurrentStudent.Name, context.GetVariableValue<string>("SessionID")));

            Assert.Equal("Exercise", Login("222").Fsm.ActiveStateName);
            Assert.Equal(("Mineland", "DUSK"), (context.OriginalExerciseParameteres["SCENARIO"], context.OriginalExerciseParameteres["DAYTIME"]));
            Assert.Equal(("E2", "2"), (context.GetVariableValue<string>("ExerciseID"), context.GetVariableValue<string>("SessionID")));
            Assert.True(context.GetVariableValue<bool>("ProgrammedExercise"));

            PlayMakerFSM unknown = Login("999");
            var action = (LoginAction)unknown.Fsm.GetState("Action").Actions[0];
            Assert.Equal(("Error", "31", "1"), (unknown.Fsm.ActiveStateName, action.loginGroupErrorCode.Value, action.loginErrorCode.Value));
            Assert.Equal("Unknown student", ((PopUpData)action.LoginError.Value).message);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(store, "Sessions")).Length);
        }

        // The simulator's initial login names no student: the server asks for the login (106), the FSM goes to it.
        [Fact]
        public void InitialLoginWithNoStudentGoesToTheLogin()
        {
            PlayMakerFSM initial = Run<InitialLoginAction>(a =>
            {
                (a.eventSendToLogin, a.eventSendToMainMenu, a.eventSendToConfirmation) = (FsmEvent.GetFsmEvent("Login"), FsmEvent.GetFsmEvent("Menu"), FsmEvent.GetFsmEvent("Exercise"));
                (a.eventError, a.eventSendToLogout) = (FsmEvent.GetFsmEvent("Error"), FsmEvent.GetFsmEvent("Logout"));
                (a.responseResult, a.LoginResponse, a.storeInteropResultsIn) = (new FsmInt(), new FsmObject(), new FsmObject("Popup"));
            }, "Login", "Menu", "Exercise", "Error", "Logout");
            Assert.Equal("Login", initial.Fsm.ActiveStateName);
        }

        // Job 2: the exercise info of a teaching plan's exercise hands the store's Training Manager file to
        // TrainingManagerGlobalService.LoadExercise (which makes the context's exercise configuration from it).
        [Fact]
        public void ExerciseInfoHandsTheTeachingPlanTMFileToTheTrainingManager()
        {
            Write("Exercises/E1.xml", "<ExerciseInfoResponse><ExerciseType>1</ExerciseType><ScheduledExercise>1</ScheduledExercise>" +
                "<TMFilePath>Parking.tm</TMFilePath><ExerciseConfig><Scenario>5</Scenario></ExerciseConfig></ExerciseInfoResponse>");
            Write("TM/Parking.tm", "<ExercisesDB><ExerciseTemplate Id='Parking' Title='Parking'><TrainingManagerExercise/></ExerciseTemplate></ExercisesDB>");

            ExerciseInfo("E1");

            Assert.Equal(Path.Combine(store, "TM", "Parking.tm"), context.GetVariableValue<string>("TMFilePath"));
            Assert.True(context.GetVariableValue<bool>("ExerciseType"));
            Assert.NotNull(context.CurrentExerciseConfiguration);
        }

        // The server's refusals of an exercise: an unknown one ends in the error popup, a teaching plan's exercise
        // whose TM file the server lacks in the TM download error.
        [Fact]
        public void ExerciseInfoOfAnUnknownExerciseOrMissingTMFileEndsInError()
        {
            Write("Exercises/E3.xml", "<ExerciseInfoResponse><ExerciseType>1</ExerciseType><TMFilePath>Gone.tm</TMFilePath></ExerciseInfoResponse>");

            PlayMakerFSM unknown = ExerciseInfo("E9");
            Assert.Equal("Error", unknown.Fsm.ActiveStateName);
            Assert.Equal("Unknown exercise", ((PopUpData)unknown.Fsm.Variables.GetFsmObject("Popup").Value).message);
            Assert.Equal("DownloadError", ExerciseInfo("E3").Fsm.ActiveStateName);
        }

        private sealed class Results : ScriptableObject, IExerciseResult
        {
            public Dictionary<string, string> Statistics { get; } = new Dictionary<string, string> { [StatisticId.DistanceTraveled.Header] = "1200" };
            public List<EventHistory> Events { get; } = new List<EventHistory>();
            public List<InfractionHistoryLog> Infractions { get; } = new List<InfractionHistoryLog>();
            public List<string> Goals { get; } = new List<string>();
        }

        private PlayMakerFSM End(IExerciseResult results) => Run<EndExerciseAction>(a =>
        {
            (a.EventContinue, a.EventError) = (FsmEvent.GetFsmEvent("Results"), FsmEvent.GetFsmEvent("Error"));
            (a.storeInteropResultsIn, a.ExerciseResult) = (new FsmObject(), new FsmObject { Value = (UnityEngine.Object)results });
        }, "Results", "Error");

        // Job 3: the begin of an exercise gets the session id, its end sends the results with it and gets the mark
        // (kept in the student's teaching plan), then the logout.
        [Fact]
        public void BeginEndWithResultsAndMarkThenLogout()
        {
            context.CurrentStudent.CPF = "111";
            context.SetVariableValue("ExerciseID", "E1");
            PlayMakerFSM begin = Run<BeginExerciseAction>(a =>
            {
                (a.EventContinue, a.EventError, a.StoreInteropResultsIn) = (FsmEvent.GetFsmEvent("Drive"), FsmEvent.GetFsmEvent("Error"), new FsmObject());
            }, "Drive", "Error");
            Assert.Equal(("Drive", "1"), (begin.Fsm.ActiveStateName, context.GetVariableValue<string>("SessionID")));

            Assert.Equal("Results", End(ScriptableObject.CreateInstance<Results>()).Fsm.ActiveStateName);
            Assert.Equal("1", context.GetVariableValue<string>("ExerciseCalification"));
            XElement session = XElement.Load(Path.Combine(store, "Sessions", "1.xml"));
            Assert.Equal("1200", (string)session.Element("SessionEndRequestMessage").Element("ExerciseResults").Element("DistanceTraveled"));
            Assert.Equal("1", (string)XElement.Load(Path.Combine(store, "Students", "111.xml")).Descendants("Exercise").Single().Attribute("calification"));

            PlayMakerFSM logout = Run<LogoutAction>(a =>
            {
                (a.eventContinue, a.eventError, a.storeInteropResultsIn) = (FsmEvent.GetFsmEvent("Login"), FsmEvent.GetFsmEvent("Error"), new FsmObject("Popup"));
            }, "Login", "Error");
            Assert.Equal("Login", logout.Fsm.ActiveStateName);
        }

        // Job 4: an exercise begun with the school server (the login's scheduled exercise, its session begun), driven until
        // the speed-limit infraction is raised and ended as the exercise FSM ends it, sends in its end request the results
        // the program kept (EventHistoryLogger): the exercise's statistics, its infraction and its events; the mark is 0.
        [Fact]
        public void TheEndOfAScheduledExerciseSendsItsStatisticsInfractionAndEvents()
        {
            Write("Students/333.xml", "<LoginResponse><scheduledExercise><ExerciseConfig><ExerciseID>E1</ExerciseID><SessionID>S9</SessionID>" +
                "<Scenario>2</Scenario><VehicleType>RIGID_TRUCK</VehicleType><TrafficIntensity>0.00</TrafficIntensity></ExerciseConfig>" +
                "</scheduledExercise><exercises><Course id='C1'><Exercise id='E1' type='1' calification='-1'/></Course></exercises></LoginResponse>");
            DiContainer scene = ExerciseRunTests.StartExercise(login: booted =>
            {
                Booted(booted);
                Assert.Equal("Exercise", Login("333").Fsm.ActiveStateName);
                Assert.Equal("Drive", Run<BeginExerciseAction>(a =>
                {
                    (a.EventContinue, a.EventError, a.StoreInteropResultsIn) = (FsmEvent.GetFsmEvent("Drive"), FsmEvent.GetFsmEvent("Error"), new FsmObject());
                }, "Drive", "Error").Fsm.ActiveStateName);
            });
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            VehiclePhysics.VehicleBase truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            for (int i = 0; i < 60; i++)
            {
                truck.cachedRigidbody.velocity = truck.cachedTransform.forward * 25f; // 90 km/h, above the truck's 60
                Player.Run(1);
            }

            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
            scene.Inject(fsm.Fsm.GetState("Menu").AddAction<EndExerciseAction>(a =>
            {
                (a.EventContinue, a.EventError) = (FsmEvent.GetFsmEvent("Results"), FsmEvent.GetFsmEvent("Error"));
                (a.storeInteropResultsIn, a.ExerciseResult) = (new FsmObject(), new FsmObject { Value = scene.Resolve<EventHistoryLogger>() });
            }));
            fsm.Fsm.GetState("Menu").AddTransition("Results", "Results");
            fsm.Fsm.AddState("Results");
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 32);
            Assert.Equal("Results", fsm.Fsm.ActiveStateName);
            UnityEngine.Object.DestroyImmediate(fsm.gameObject);

            XElement results = XElement.Load(Path.Combine(store, "Sessions", context.GetVariableValue<string>("SessionID") + ".xml"))
                .Element("SessionEndRequestMessage").Element("ExerciseResults");
            Assert.Equal(context.CurrentExerciseStatistics["DISTANCE_TRAVELED"], (string)results.Element("DistanceTraveled"));
            Assert.Equal(context.CurrentExerciseStatistics["DRIVING_TIME"], (string)results.Element("DrivingTime"));
            float Value(XElement e, string name) => float.Parse((string)e.Element(name) ?? (string)e.Attribute(name), System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(Value(results, "DistanceTraveled") / (Value(results, "DrivingTime") / 60f), Value(results, "Speed"), 0.01f); // km/h: km over minutes
            Assert.InRange(Value(results, "Speed"), 1f, 90f);
            XElement infraction = Assert.Single(results.Element("infractions").Elements());
            Assert.Equal(((int)InfractionId.SpeedLimit).ToString(), (string)infraction.Attribute("Id"));
            XElement spawned = results.Element("events").Elements().Single(e => (string)e.Attribute("Id") == Events.VehicleSpawned.ToString());
            // Stamped with the session time left (SESSION_TIME, 1800 s when the server gives none), the infraction after the spawn.
            Assert.All(results.Element("events").Elements().Append(infraction), e => Assert.InRange(Value(e, "Time"), 1790f, 1800f));
            Assert.True(Value(infraction, "Time") < Value(spawned, "Time"));
            Assert.Equal("0", context.GetVariableValue<string>("ExerciseCalification"));
        }

        // An end the server cannot match to a begun session (here one already ended) is refused with its popup.
        [Fact]
        public void EndOfASessionNotBegunEndsInErrorPopup()
        {
            Write("Sessions/1.xml", "<Session><SessionBeginRequestMessage><StudentCPF>111</StudentCPF></SessionBeginRequestMessage>" +
                "<SessionEndRequestMessage/></Session>");
            context.SetVariableValue("SessionID", "1");

            PlayMakerFSM end = End(null);
            Assert.Equal("Error", end.Fsm.ActiveStateName);
            var action = (EndExerciseAction)end.Fsm.GetState("Action").Actions[0];
            Assert.Equal("Unknown session", ((PopUpData)action.storeInteropResultsIn.Value).message);
        }
    }
}
