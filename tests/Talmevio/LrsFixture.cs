/*
 * An LR/S light controller connected the way the program connects it in simulation mode: the
 * extensions manager finds the LR/S extension for the device type in the program folder, the
 * extension fills its simulated device, the simulated device access opens it, the communication
 * controller comes from the program's service, and the extension is initialized from the container
 * that hands the controller to its device.
 */
using System;
using System.Threading;
using Autofac;
using Extension.LightDevices.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Talmevio
{
    public sealed class LrsFixture : IDisposable
    {
        public LrsFixture(ushort deviceType)
        {
            var testAssemblyDirectory = System.IO.Path.GetDirectoryName(new Uri(typeof(LrsFixture).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(new ContainerBuilder().Build(),
                new TestBranding { CurrentBranding = BrandingMode.ExtensionDefault }, testAssemblyDirectory);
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

            Extension.Initialize(new lanleLorContext(Container), "1.1");
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public IContainer Container { get; }
        public ICommunicationController Controller { get; }

        /// <summary>
        /// The device the extension's view model drives, from the extension's lifetime scope.
        /// </summary>
        public XLrsxDevice Device => (XLrsxDevice)((ExtensionBase)Extension).LifetimeScope.Resolve(Extension.GetType().BaseType.GetGenericArguments()[0]);

        /// <summary>
        /// What the program does after connecting: the extension's initial reads, once each.
        /// </summary>
        public void ReadInitially()
        {
            foreach (var request in Extension.GetOperationRequestsToBeExecutedAfterConnecting())
                Controller.ScheduleAndWaitUntilExecuted(request.Operation, Priority.High);
        }

        /// <summary>
        /// The value last written to a property of the simulated controller.
        /// </summary>
        public byte[] Written(byte objectId, byte propertyId) => (byte[])Extension.SimulatedDevice.Read($"Obj{objectId}.Prop{propertyId}");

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

        public void Dispose()
        {
            Controller?.Stop();
            Controller?.Clear();
            Container?.Dispose();
        }
    }
}
