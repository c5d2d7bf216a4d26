using System;
using System.IO;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Login and exercise handshake with the school server: the login FSM's LoginAction asks the interop
    // service to log in; on a scheduled exercise it writes the server's exercise settings, translated and with the
    // defaults for what the server left out, into the ContextService and leaves by its Scheduled event.
    public class PlayMakerLoginTests
    {
        // The login FSM: a Login state with the action (injected by the FsmInjector on the FSM's GameObject), leaving
        // to Exercise, Menu or Error by the action's events.
        private static (PlayMakerFSM, IInteropService, ContextService) LoginFsm()
        {
            var interop = Fake.Of<IInteropService>();
            var context = new ContextService(new BaseStudent(), new BaseInstructor());
            var container = new DiContainer();
            container.BindInstance(interop);
            container.BindInstance<IContextService>(context);
            container.BindInstance<IConfiguration>(TestData.Configuration());
            var go = new GameObject("LoginFSM");
            var fsm = go.AddComponent<PlayMakerFSM>();
            var login = fsm.Fsm.AddState("Login");
            login.AddAction<LoginAction>(action =>
            {
                action.SuccessEvent = FsmEvent.GetFsmEvent("Continue");
                action.ScheduledEvent = FsmEvent.GetFsmEvent("Scheduled");
                action.LoginErrorEvent = FsmEvent.GetFsmEvent("Error");
                (action.loginResultCode, action.loginResultMessage) = (new FsmInt(), new FsmString());
                (action.loginGroupErrorCode, action.loginErrorCode) = (new FsmString(), new FsmString());
                (action.LoginResponse, action.LoginError) = (new FsmObject(), new FsmObject());
            });
            login.AddTransition("Scheduled", "Exercise").AddTransition("Continue", "Menu").AddTransition("Error", "Error");
            fsm.Fsm.AddState("Exercise");
            fsm.Fsm.AddState("Menu");
            fsm.Fsm.AddState("Error");
            go.AddComponent<FsmInjector>();
            container.InjectGameObject(go);
            return (fsm, interop, context);
        }

        [Fact]
        public void ScheduledExerciseFillsTheContextWithTranslatedSettingsAndDefaults()
        {
            var (fsm, interop, context) = LoginFsm();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES"); // the product's country
            try
            {
                Player.Run(1);
                Assert.Contains(Fake.Of(interop).Calls, call => call.Name == "Login");
                var config = new ExerciseConfig { Scenario = "5", DayTime = "19", TransmissionType = "2", WeightCharge = "75", ABS = "ACTIVATE", SessionID = "S1" };
                var result = new LoginInteropResult(0, "OK", false) { loginCodes = LOGIN_CODES.LOGIN_SCHEDULED };
                result.PayLoad = new LoginResponse { SessionID = "S1", scheduledExercise = new ScheduledExercise { ExerciseConfig = config } };
                Fake.Of(interop).Raise("OnInteropResult", result);
                Player.Run(1);

                Assert.Equal("Exercise", fsm.Fsm.ActiveStateName);
                var parameters = context.OriginalExerciseParameteres;
                Assert.Equal(("Mineland", "DUSK", "AUTOMATIC", "0.75"), (parameters["SCENARIO"], parameters["DAYTIME"], parameters["TRANSMISSION_TYPE"], parameters["WEIGHT_CHARGE"]));
                Assert.Equal(("ACTIVATE", "DEACTIVATE", "SUNNY", "1800"), (parameters["ABS"], parameters["ESP"], parameters["WEATHER_TYPE"], parameters["SESSION_TIME"]));
                Assert.Equal("FreeDriving", context.CurrentExerciseConfiguration.Id);
                Assert.True(context.GetVariableValue<bool>("ProgrammedExercise"));
                Assert.Equal("S1", context.GetVariableValue<string>("SessionID"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                UnityEngine.Object.DestroyImmediate(fsm.gameObject);
            }
        }

        // A refused login leaves by the Error event with the error codes and a popup that blocks when the error must
        // interrupt; a login without a scheduled exercise leaves to the menu as free practice.
        [Fact]
        public void RefusedLoginGoesToErrorAndFreePracticeToTheMenu()
        {
            var (refused, refusedInterop, _) = LoginFsm();
            var (free, freeInterop, freeContext) = LoginFsm();
            try
            {
                Player.Run(1);
                Fake.Of(refusedInterop).Raise("OnInteropResult",
                    new LoginInteropResult(8, "Unknown student", true) { ErrorGroup = 31, ErrorCode = 8, loginCodes = LOGIN_CODES.LOGIN_ERROR });
                var response = new LoginResponse { freeExercise = new FreeExercise() };
                Fake.Of(freeInterop).Raise("OnInteropResult", new LoginInteropResult(0, "OK", false) { PayLoad = response });
                Player.Run(1);

                Assert.Equal(("Error", "Menu"), (refused.Fsm.ActiveStateName, free.Fsm.ActiveStateName));
                var action = (LoginAction)refused.Fsm.GetState("Login").Actions[0];
                Assert.Equal(("31", "8"), (action.loginGroupErrorCode.Value, action.loginErrorCode.Value));
                var popup = (TellaDor.HUD.PopUpData)action.LoginError.Value;
                Assert.Equal(("Unknown student", 0), (popup.message, popup.buttons));
                Assert.False(freeContext.GetVariableValue<bool>("ProgrammedExercise"));
                Assert.Empty(freeContext.OriginalExerciseParameteres);
                var screen = (TellaDor.HUD.FreePracticeScreenData)((LoginAction)free.Fsm.GetState("Login").Actions[0]).LoginResponse.Value;
                Assert.Same(response.freeExercise, screen.FreeExercise);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(refused.gameObject);
                UnityEngine.Object.DestroyImmediate(free.gameObject);
            }
        }
    }
}
