/*
 * A DALI gateway or light controller connected the way the program connects it in simulation mode: the
 * extensions manager finds the extensions in the program folder, the extension for the device type
 * fills its simulated device, the simulated device access opens it, the communication controller comes
 * from the program's service. The extension's lifetime scope holds the program's container and the
 * device its module registers; the module's view models need WPF (not there under Mono), so the scope
 * is begun here without them and the jobs run from the device the view models would be handed.
 */
using System;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Dgs
{
    public sealed class GatewayFixture : IDisposable
    {
        public GatewayFixture(ushort deviceType, BrandingMode branding = BrandingMode.ExtensionDefault)
        {
            var testAssemblyDirectory = System.IO.Path.GetDirectoryName(new Uri(typeof(GatewayFixture).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding { CurrentBranding = branding }, testAssemblyDirectory);
            ExtensionsManager.LoadExtensions();
            Extension = ExtensionsManager.SetMatchingExtension(deviceType);
            if (Extension == null)
                return;
            Extension.InitializeSimulationMode();

            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.RegisterInstance(ExtensionsManager).As<IExtensionsManager>();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            builder.Register(c => c.Resolve<ICommunicationControllerService>().ControllerInstance).As<ICommunicationController>().SingleInstance();
            Container = builder.Build();

            var communication = Container.Resolve<ICommunication>();
            communication.EnableSimulation();
            communication.DeviceAccess.OpenConnection(new ConnectionInterface(), Extension.SimulatedDevice.Address);
            var service = Container.Resolve<ICommunicationControllerService>();
            service.CreateCommunicationContoller(communication, Container.Resolve<IOperationFactoryManager>(), new ConnectionStatistics(),
                new EventAggregator(), Container.Resolve<IApplicationErrorManager>(), Container.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(), null, null, null, null);
            Controller = Container.Resolve<ICommunicationController>();
            Controller.RefreshRate = 200;
            Controller.StartAutomaticMode();

            Scope = Container.BeginLifetimeScope(scope =>
            {
                scope.RegisterInstance(Controller).As<ICommunicationController>();
                scope.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
                scope.RegisterInstance(Help).As<IHelpDisplayer>();
                scope.RegisterInstance(ConnectedDevice.Create("2.0")).As<IConnectionController>();
                scope.RegisterType(DeviceType).AsSelf().InstancePerLifetimeScope();
            });
            typeof(ExtensionBase).GetProperty(nameof(ExtensionBase.LifetimeScope)).SetValue(Extension, Scope);
        }

        public ILifetimeScope Scope { get; }

        public RecordingHelp Help { get; } = new RecordingHelp();

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public IContainer Container { get; }
        public ICommunicationController Controller { get; }

        /// <summary>
        /// The device the extension's container hands to its view models (the extension's type argument).
        /// </summary>
        public object Device => Resolve(DeviceType);

        public Type DeviceType
        {
            get
            {
                var type = Extension.GetType();
                while (!type.IsGenericType)
                    type = type.BaseType;
                return type.GetGenericArguments()[0];
            }
        }

        public object Resolve(Type type) => Scope.Resolve(type);

        /// <summary>
        /// What the program does after connecting: the extension's initial reads, once each.
        /// </summary>
        public void ReadInitially()
        {
            foreach (var request in Extension.GetOperationRequestsToBeExecutedAfterConnecting())
                Controller.ScheduleAndWaitUntilExecuted(request.Operation, Priority.High);
        }

        public object Read(string propertyName) => Extension.SimulatedDevice.Read(propertyName);

        public static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("The communication did not get there in time.");
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The program's help panel: remembers the page it was asked to show.
        /// </summary>
        public sealed class RecordingHelp : IHelpDisplayer
        {
            public IHelpUtils HelpUtils => null;
            public Uri Shown { get; private set; }

            public void DisplayHelp(Uri helpUri) => Shown = helpUri;
        }

        /// <summary>
        /// The program's connection as the device sees it: only the application version read when connecting;
        /// every other member answers its default.
        /// </summary>
        public sealed class ConnectedDevice : System.Runtime.Remoting.Proxies.RealProxy
        {
            private readonly string _applicationVersion;

            private ConnectedDevice(string applicationVersion) : base(typeof(IConnectionController))
            {
                _applicationVersion = applicationVersion;
            }

            public static IConnectionController Create(string applicationVersion) =>
                (IConnectionController)new ConnectedDevice(applicationVersion).GetTransparentProxy();

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = call.MethodName == "get_ApplicationVersion" ? _applicationVersion
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        public void Dispose()
        {
            Controller?.Stop();
            Controller?.Clear();
            Scope?.Dispose();
            Container?.Dispose();
        }
    }
}
