/*
 * The LK/S line coupler as the program joins it in simulation mode: the extensions manager finds
 * the extension in the program folder, the extension creates its simulated device, the
 * communication controller talks to it through the simulated device access, and the extension is
 * initialized from the program's container, so its device comes from the extension's module.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Calrono;
using lanleLor.Calrono.Device;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Calrono
{
    internal sealed class SimulatedCoupler : IDisposable
    {
        public SimulatedCoupler(Action<SimulatedDevice> adjustDevice = null)
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            builder.RegisterInstance(Host).As<IDispatcherService>().As<IHelpDisplayer>().As<ICultureInformationProvider>();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedCoupler).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();
            Extension = ExtensionsManager.LoadedExtensions.OfType<CalronoExtension>().Single();
            Extension.InitializeSimulationMode();
            adjustDevice?.Invoke(Extension.SimulatedDevice);

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;
            Controller.StartAutomaticMode();
            Container = container;
        }

        public ExtensionsManager ExtensionsManager { get; }
        public CalronoExtension Extension { get; }
        public CommunicationController Controller { get; }
        public IContainer Container { get; }
        public ProgramHost Host { get; } = new ProgramHost();

        public ICalronoDevice Device => Extension.LifetimeScope.Resolve<ICalronoDevice>();

        /// <summary>
        /// What the program does for a device without an application object once the extension
        /// accepted it: initialize it and run its initial reads.
        /// </summary>
        public ExecutionResult InitializeAndReadInitially()
        {
            ExtensionsManager.SetMatchingExtension(Extension);
            Extension.Initialize(new lanleLorContext(Container), "-");
            return Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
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
            Controller.Stop();
            Controller.Clear();
        }

        /// <summary>
        /// The program's dispatcher (runs the action at once), help panel and culture.
        /// </summary>
        internal sealed class ProgramHost : IDispatcherService, IHelpDisplayer, ICultureInformationProvider
        {
            public void Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal) => action();
            public Task InvokeAsync(Action action, DispatcherPriority priority) => Task.Run(action);
            public IHelpUtils HelpUtils => null;
            public Uri Shown { get; private set; }
            public void DisplayHelp(Uri helpUri) => Shown = helpUri;
            public CultureInfo GetCurrentCultureInfo() => CultureInfo.InvariantCulture;
        }
    }
}
