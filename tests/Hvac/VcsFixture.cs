/*
 * A VCS 4x1 HVAC controller connected the way the program connects it in simulation mode: the
 * extensions manager finds the VCS extension in the program folder, the extension fills its
 * simulated device, the simulated device access opens it, the communication controller comes from
 * the program's service, and the extension is initialized from the container that hands the
 * controller to its device. The configuration is read once, as after connecting.
 */
using System;
using System.Linq;
using System.Threading;
using Autofac;
using Extension.Vcs.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Hvac
{
    public sealed class VcsFixture : IDisposable
    {
        public VcsFixture()
        {
            var testAssemblyDirectory = System.IO.Path.GetDirectoryName(new Uri(typeof(VcsFixture).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(new ContainerBuilder().Build(),
                new TestBranding { CurrentBranding = BrandingMode.ExtensionDefault }, testAssemblyDirectory);
            ExtensionsManager.LoadExtensions();
            Extension = ExtensionsManager.SetMatchingExtension(Vcs4x1Device.DeviceType);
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
            Controller.RefreshRate = 50;
            Controller.StartAutomaticMode();

            Extension.Initialize(new lanleLorContext(Container), "1.0");
            foreach (var request in Extension.GetOperationRequestsToBeExecutedAfterConnecting())
                Controller.ScheduleAndWaitUntilExecuted(request.Operation, Priority.High);
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public IContainer Container { get; }
        public ICommunicationController Controller { get; }

        public Vcs4x1Device Device => ((ExtensionBase)Extension).LifetimeScope.Resolve<Vcs4x1Device>();

        /// <summary>
        /// The last call the device got on its state function property (object 7, property 201).
        /// </summary>
        public byte[] LastFrame => (byte[])Extension.SimulatedDevice.Read("Obj7.Prop201");

        public void WaitForFrame(params byte[] frame)
        {
            WaitUntil(() => LastFrame != null && LastFrame.SequenceEqual(frame));
        }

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
