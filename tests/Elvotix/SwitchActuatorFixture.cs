/*
 * A switch actuator connected as the program joins it, below its screen: the extension class the
 * extensions manager would create for the device type (the message box service, a WPF type here,
 * left out), its simulated device built by its own InitializeSimulationMode and reached through the
 * simulated device access and the communication controller of the communication module, and the
 * extension's own module (GetModule) on a lifetime scope of that container, which the extension
 * takes as its own, with the host's menu, help and message services as plain recorders.
 * ConnectAndReadParameters runs the after-connect step as the busy screen does; every function
 * property call that reaches the simulated device is recorded (Frames).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Elvotix
{
    public sealed class SwitchActuatorFixture : IDisposable
    {
        private readonly Type _deviceType;

        public SwitchActuatorFixture(Type extensionType)
        {
            _deviceType = extensionType.BaseType.GetGenericArguments().Single();
            ExtensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding(), AppDomain.CurrentDomain.BaseDirectory);

            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.RegisterInstance(ExtensionsManager).As<IExtensionsManager>();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            Container = builder.Build();

            var communication = Container.Resolve<ICommunication>();
            communication.EnableSimulation();
            var service = Container.Resolve<ICommunicationControllerService>();
            service.CreateCommunicationContoller(communication, Container.Resolve<IOperationFactoryManager>(), new ConnectionStatistics(),
                new EventAggregator(), Container.Resolve<IApplicationErrorManager>(), Container.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(), null, null, null, null);
            Controller = service.ControllerInstance;
            Controller.RefreshRate = 200;
            Controller.StartAutomaticMode();
            Controller.OperationExecuted += (sender, e) =>
            {
                lock (Executed)
                    Executed.Add(e);
            };

            // As the welcome screen fills the simulation list and the mediator picks the extension.
            Host = (ExtensionBase)Activator.CreateInstance(extensionType, new TestBranding(), Controller, null, null);
            Host.InitializeSimulationMode();
            RecordFrames(Host.SimulatedDevice);
            ExtensionsManager.SetMatchingExtension(Host);

            Scope = Container.BeginLifetimeScope(scope =>
            {
                scope.RegisterInstance(Controller).As<ICommunicationController>();
                scope.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
                scope.RegisterInstance(Menus).As<IMenuItemsManager>().As<IHelpDisplayer>();
                scope.RegisterModule(Host.GetModule());
                // The host's message box service needs WPF: the device gets none.
                scope.RegisterType(_deviceType).InstancePerLifetimeScope().AsSelf().WithParameter(new TypedParameter(typeof(IMessageBoxService), null));
            });
            typeof(ExtensionBase).GetProperty(nameof(ExtensionBase.LifetimeScope)).SetValue(Host, Scope);
        }

        public ExtensionBase Host { get; }
        public ExtensionsManager ExtensionsManager { get; }
        public IContainer Container { get; }
        public ILifetimeScope Scope { get; }
        public ICommunicationController Controller { get; }
        public List<OperationExecutedEventArgs> Executed { get; } = new List<OperationExecutedEventArgs>();

        /// <summary>
        /// Every function property call that reached the simulated device: (property id, request).
        /// </summary>
        public List<Tuple<byte, byte[]>> Frames { get; } = new List<Tuple<byte, byte[]>>();

        /// <summary>
        /// The host's menu, holding what the extension adds to it.
        /// </summary>
        public HostServices Menus { get; } = new HostServices();

        public SasDevice Device => (SasDevice)Scope.Resolve(_deviceType);

        public ISahParameterServices ParameterServices => Scope.Resolve<ISahParameterServices>();

        /// <summary>
        /// The after-connect step as the busy screen runs it: the extension's requests taken (the
        /// device reads its description and channels), its own step run, the requests' operations
        /// (its parameters) scheduled and waited for; a step that does not end fails.
        /// </summary>
        public void ConnectAndReadParameters()
        {
            var afterConnect = Task.Run(async () =>
            {
                var operationRequests = Host.GetOperationRequestsToBeExecutedAfterConnecting().ToArray();
                await Host.PerformInitializationAfterConnectionIsEstablishedAsync(Controller, null);
                return await Controller.ScheduleAndWaitUntilExecutedAsync(operationRequests.Select(or => or.Operation), Priority.Normal);
            });
            if (!afterConnect.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The after-connect step did not end.");
            if (afterConnect.Result != ExecutionResult.Success)
                throw new InvalidOperationException($"The after-connect reads ended with {afterConnect.Result}.");
        }

        public bool WasExecuted(Func<OperationExecutedEventArgs, bool> predicate)
        {
            lock (Executed)
                return Executed.Any(predicate);
        }

        /// <summary>
        /// Waits for the call to property whose request is [0, service, length, channel, data...].
        /// </summary>
        public void WaitForFrame(byte property, byte service, ushort channelIndex, params byte[] data)
        {
            var expected = Extension.Elvotix.Utils.RequestUtils.BuildRequestPayload(service, (byte)(2 + data.Length), channelIndex, data);
            WaitUntil(() =>
            {
                lock (Frames)
                    return Frames.Any(frame => frame.Item1 == property && frame.Item2.SequenceEqual(expected));
            });
        }

        public void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("The simulated device did not get there in time.");
                System.Threading.Thread.Sleep(10);
            }
        }

        private void RecordFrames(SimulatedDevice simulatedDevice)
        {
            var calls = (Dictionary<string, Func<byte[], byte[]>>)typeof(SimulatedDevice)
                .GetField("_functionProperties", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(simulatedDevice);
            foreach (var name in calls.Keys.ToList())
            {
                var answer = calls[name];
                var property = byte.Parse(name.Substring(name.IndexOf("Prop") + 4));
                calls[name] = request =>
                {
                    lock (Frames)
                        Frames.Add(Tuple.Create(property, request));
                    return answer(request);
                };
            }
        }

        public void Dispose()
        {
            Controller.Stop();
            Controller.Clear();
            Scope.Dispose();
            Container.Dispose();
        }

        public class HostServices : IMenuItemsManager, IHelpDisplayer
        {
            public List<MenuViewModel> Items { get; } = new List<MenuViewModel>();

            public void Add(MenuViewModel menuItem)
            {
                Items.Add(menuItem);
            }

            public void Remove(MenuViewModel menuItem)
            {
                Items.Remove(menuItem);
            }

            public void DisplayHelp(Uri helpUri)
            {
            }

            public IHelpUtils HelpUtils => null;
        }
    }
}
