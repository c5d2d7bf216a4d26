using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Exceptions;
using TellaDor.Services;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // A recording stand-in for a collaborator interface the job under test calls but does not rest on: it records
    // each call, keeps event handlers so a test can raise them, and answers what Returns holds for a member
    // (e.g. "get_ConfigurationInstructor") or, computed at each call, what Answers holds for it (by property name for a
    // getter), otherwise defaults.
    public class Fake : DispatchProxy
    {
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        public readonly Dictionary<string, object> Returns = new Dictionary<string, object>();
        public readonly Dictionary<string, Func<object>> Answers = new Dictionary<string, Func<object>>();
        private readonly Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

        public static T Of<T>() where T : class => Create<T, Fake>();

        public static Fake Of(object proxy) => (Fake)proxy;

        public static (T, Fake) Pair<T>() where T : class
        {
            T proxy = Of<T>();
            return (proxy, Of(proxy));
        }

        public void Raise(string name, params object[] args) => events.GetValueOrDefault(name)?.DynamicInvoke(args);

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name.StartsWith("add_"))
                events[method.Name.Substring(4)] = Delegate.Combine(events.GetValueOrDefault(method.Name.Substring(4)), (Delegate)args[0]);
            else if (method.Name.StartsWith("remove_"))
                events[method.Name.Substring(7)] = Delegate.Remove(events.GetValueOrDefault(method.Name.Substring(7)), (Delegate)args[0]);
            else
                Calls.Add((method.Name, args));
            if (Answers.TryGetValue(method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name, out var compute)) return compute();
            if (Returns.TryGetValue(method.Name, out var answer)) return answer;
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    public class ErrorsRaised : IErrorHandler
    {
        public readonly List<(int, int, string)> Errors = new List<(int, int, string)>();

        public void RaiseError(int errorGroup, int errorCode, string reason) => Errors.Add((errorGroup, errorCode, reason));
    }

    // Starting the global services in a fixed order: OrchestratorHelper calls
    // GlobalOrchestratorFromList.Initialize(), which starts the bound IGlobalServices one at a time in list order.
    public class CoreGlobalOrchestratorTests
    {
        public interface IDatabaseService : IGlobalService { }
        public interface IPlatformService : IGlobalService { }
        public interface IFileService : IGlobalService { }

        public abstract class FakeGlobalService : IGlobalService
        {
            public List<string> Started;
            public (int, int, string)? Failure;
            public bool ReadyAtOnce = true;
            public string ServiceName => GetType().Name;
            public bool IsServiceReady { get; private set; }
            public event ServiceReady OnServiceReady;
            public event ServiceInitializationFailed OnServiceFailed;

            public void GlobalInitialization()
            {
                Started.Add(ServiceName);
                if (Failure is var (group, code, reason)) OnServiceFailed(this, group, code, reason);
                else if (ReadyAtOnce) Ready();
            }

            public void Ready()
            {
                IsServiceReady = true;
                OnServiceReady?.Invoke(this);
            }
        }

        public class DatabaseService : FakeGlobalService, IDatabaseService { }
        public class PlatformService : FakeGlobalService, IPlatformService { }
        public class FileService : FakeGlobalService, IFileService { }

        private readonly List<string> started = new List<string>();
        private readonly ErrorsRaised errors = new ErrorsRaised();
        private readonly IGUIService gui = Fake.Of<IGUIService>();

        // The orchestrator as the project context gives it: the list, the bound global services, GUI and errors.
        private GlobalOrchestratorFromList Orchestrator(List<Type> order, params FakeGlobalService[] services)
        {
            var container = new DiContainer();
            container.BindInstance(order).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            foreach (var service in services)
            {
                service.Started = started;
                container.BindInstance<IGlobalService>(service);
            }
            container.BindInstance(new ProductFsmFactory(null));
            container.BindInstance(gui);
            container.BindInstance<IErrorHandler>(errors);
            container.Bind<GlobalOrchestratorFromList>().AsSingle();
            return container.Resolve<GlobalOrchestratorFromList>();
        }

        [Fact]
        public void ServicesStartOneAtATimeInListOrderThenTheSimulationStarts()
        {
            var platform = new PlatformService { ReadyAtOnce = false };
            var orchestrator = Orchestrator(new List<Type> { typeof(IDatabaseService), typeof(IPlatformService), typeof(IFileService) },
                new FileService(), platform, new DatabaseService());
            var progress = new List<float>();
            var completed = 0;
            orchestrator.OnLoadProgress += (info, percentage) => progress.Add(percentage);
            orchestrator.OnInitializationComplete += () => completed++;

            orchestrator.Initialize();
            Assert.Equal(new[] { "DatabaseService", "PlatformService" }, started);
            Assert.False(orchestrator.AreServiceInitialized);

            platform.Ready();
            Assert.Equal(new[] { "DatabaseService", "PlatformService", "FileService" }, started);
            Assert.True(orchestrator.AreServiceInitialized);
            Assert.Equal(1, completed);
            Assert.Equal(new[] { 1f / 3, 2f / 3, 1f }, progress);
            Assert.Empty(errors.Errors);

            Fake.Of(gui).Raise("OnServiceReady", gui);
            var (name, args) = Assert.Single(Fake.Of(gui).Calls, call => call.Name == "ChangeScreen");
            Assert.Equal("LoadingSimulatorScreen", args[0]);
            Assert.Same(orchestrator, ((GlobalOrchestratorScreenData)args[1]).GlobalOrchestrator);
        }

        [Fact]
        public void AFailingServiceRaisesItsErrorAndStopsTheChain()
        {
            var orchestrator = Orchestrator(new List<Type> { typeof(IDatabaseService), typeof(IPlatformService), typeof(IFileService) },
                new DatabaseService(), new PlatformService { Failure = (41, 1, "platform not found") }, new FileService());
            var failed = new List<(int, int, string)>();
            orchestrator.OnLoadFailed += (group, code, reason) => failed.Add((group, code, reason));

            orchestrator.Initialize();

            Assert.Equal(new[] { "DatabaseService", "PlatformService" }, started);
            Assert.Equal(new[] { (41, 1, "platform not found") }, errors.Errors);
            Assert.Equal(errors.Errors, failed);
            Assert.False(orchestrator.AreServiceInitialized);
        }

        [Fact]
        public void AListedServiceThatNothingBindsRaisesError30_5AndStopsTheChain()
        {
            var orchestrator = Orchestrator(new List<Type> { typeof(IDatabaseService), typeof(IPlatformService), typeof(IFileService) },
                new DatabaseService(), new FileService());

            orchestrator.Initialize();

            Assert.Equal(new[] { "DatabaseService" }, started);
            var (group, code, reason) = Assert.Single(errors.Errors);
            Assert.Equal((30, 5), (group, code));
            Assert.Contains("IPlatformService] is not set in the map", reason);
            Assert.False(orchestrator.AreServiceInitialized);
        }
    }
}
