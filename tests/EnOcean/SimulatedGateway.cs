/*
 * The EG/A gateway as the program joins it in simulation mode: the extensions manager finds the
 * extension in the program folder, the extension fills its simulated device, the communication
 * controller talks to it through the simulated device access, and the extension is initialized
 * from the program's container, so its device and view model come from the extension's module.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.EnOcean;
using lanleLor.EnOcean.Model;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.EnOcean
{
    internal sealed class SimulatedGateway : IDisposable
    {
        public SimulatedGateway()
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterInstance(Help).As<IHelpDisplayer>();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedGateway).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();
            Extension = ExtensionsManager.SetMatchingExtension(EnOceanExtension.DeviceType);
            Extension.InitializeSimulationMode();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;
            Controller.StartAutomaticMode();

            Extension.Initialize(new lanleLorContext(container), "1.0");
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public RecordingHelp Help { get; } = new RecordingHelp();

        public IEgaDevice Device => ((ExtensionBase)Extension).LifetimeScope.Resolve<IEgaDevice>();

        /// <summary>
        /// What the program does after connecting: the extension's initial reads, once each.
        /// </summary>
        public ExecutionResult ReadInitially()
        {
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
        /// The program's help panel: remembers the page it was asked to show.
        /// </summary>
        internal sealed class RecordingHelp : IHelpDisplayer
        {
            public IHelpUtils HelpUtils => null;
            public Uri Shown { get; private set; }
            public bool Asked { get; private set; }

            public void DisplayHelp(Uri helpUri)
            {
                Asked = true;
                Shown = helpUri;
            }
        }
    }
}
