/*
 * A switch actuator connected as the program joins it, below the extension object (whose static
 * constructor merges its WPF view dictionary into the application and so cannot run here): the
 * program's simulated device filled by the extension's SimulatedDeviceGenerator, reached through
 * the simulated device access and the communication controller of the communication module, and
 * the extension's own module (SasModule<T>) on a lifetime scope of that container, with the
 * host's menu, help and message services as plain recorders; every function property call
 * that reaches the simulated device is recorded (Frames).
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public sealed class SwitchActuatorFixture<T> : IDisposable where T : SasDevice
    {
        public SwitchActuatorFixture(ushort deviceType, int numberOfOutputs, Action<int, SimulatedDevice> generateSimulatedDevice)
        {
            Host = new SimulatedActuator(deviceType, numberOfOutputs, generateSimulatedDevice);
            RecordFrames(Host.SimulatedDevice);
            ExtensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding(), AppDomain.CurrentDomain.BaseDirectory);
            ExtensionsManager.SetMatchingExtension(Host);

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

            var module = (Module)Activator.CreateInstance(typeof(SasDevice).Assembly.GetType("Extension.Elvotix.IoC.SasModule`1").MakeGenericType(typeof(T)));
            Scope = Container.BeginLifetimeScope(scope =>
            {
                scope.RegisterInstance(Controller).As<ICommunicationController>();
                scope.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
                scope.RegisterInstance(Menus).As<IMenuItemsManager>().As<IHelpDisplayer>();
                scope.RegisterModule(module);
                // The host's message box service needs WPF: the device gets none.
                scope.RegisterType<T>().InstancePerLifetimeScope().AsSelf().WithParameter(new TypedParameter(typeof(IMessageBoxService), null));
            });
        }

        public SimulatedActuator Host { get; }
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

        public T Device => Scope.Resolve<T>();

        public ISahParameterServices ParameterServices => Scope.Resolve<ISahParameterServices>();

        /// <summary>
        /// What the extension does after connecting: the device reads its description and
        /// channels, then its parameters are read.
        /// </summary>
        public void ConnectAndReadParameters()
        {
            var initialize = typeof(SasDevice).GetMethod("Initialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            initialize.Invoke(Device, null);
            var requests = Device.GetOperationRequestsToBeExecutedAfterConnecting().ToList();
            Controller.ScheduleAndWaitUntilAllExecuted(requests, Priority.High);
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

        /// <summary>
        /// Holds the simulated device the way the connected extension holds it for the device access.
        /// </summary>
        public class SimulatedActuator : ExtensionBase
        {
            public SimulatedActuator(ushort deviceType, int numberOfOutputs, Action<int, SimulatedDevice> generateSimulatedDevice)
                : base(new TestBranding())
            {
                DeviceInfo.DeviceType = deviceType;
                DeviceInfo.DeviceName = "Switch actuator";
                SimulatedDevice = new SimulatedDevice(Branding, 0, deviceType, this);
                generateSimulatedDevice(numberOfOutputs, SimulatedDevice);
            }

            public override void Load()
            {
            }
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
