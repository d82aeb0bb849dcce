/*
 * The communication part as the program joins it: the container with the communication module,
 * the program's extensions manager finding the test device's extension, the simulated device
 * connected through the simulated device access, and the controller made by the communication
 * controller service. Errors are collected by a recording error manager (the program's own one
 * needs WPF).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Communication
{
    /// <summary>
    /// Shared setup for the communication tests. The constructor wires everything, and Dispose must
    /// run to stop the controller's automatic mode.
    /// </summary>
    public sealed class CommunicationFixture : IDisposable
    {
        public CommunicationFixture(bool simulation = true)
        {
            // The extensions manager gets its own empty container, separate from the Container
            // built below.
            ExtensionsManager = ExtensionsManagerTests.CreateManager(new ContainerBuilder().Build());
            ExtensionsManager.LoadExtensions();
            // Matching by the test device type returns the extension, and the cast requires it to
            // be a TestDeviceExtension.
            Extension = (TestDeviceExtension)ExtensionsManager.SetMatchingExtension(TestDeviceExtension.TestDeviceType);

            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.RegisterInstance(ExtensionsManager).As<IExtensionsManager>();
            // The communication module resolves its error manager from here, so every reported
            // error lands in Errors.
            builder.RegisterInstance(Errors).As<IApplicationErrorManager>();
            Container = builder.Build();

            Communication = Container.Resolve<ICommunication>();
            if (simulation)
            {
                // Simulation has to be enabled before the connection is opened, so that the open
                // goes to the simulated device's address.
                Communication.EnableSimulation();
                Communication.DeviceAccess.OpenConnection(new ConnectionInterface(), Extension.SimulatedDevice.Address);
            }

            var service = Container.Resolve<ICommunicationControllerService>();
            // Statistics, Events and Errors are the same instances the tests inspect later.
            service.CreateCommunicationContoller(Communication, Container.Resolve<IOperationFactoryManager>(), Statistics,
                Events, Errors, Container.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(), null, null, null, null);
            Controller = service.ControllerInstance;
            Controller.RefreshRate = 200;
            // Every executed operation is recorded. The list is locked because ExecutedFor reads
            // it while the controller keeps adding.
            Controller.OperationExecuted += (sender, e) =>
            {
                lock (Executed)
                    Executed.Add(e);
            };
        }

        public IContainer Container { get; }
        public TestDeviceExtension Extension { get; }
        public lanleLor.Extensibility.ExtensionsManager ExtensionsManager { get; }
        public ICommunication Communication { get; }
        public ICommunicationController Controller { get; }
        public ConnectionStatistics Statistics { get; } = new ConnectionStatistics();
        public RecordingErrorManager Errors { get; } = new RecordingErrorManager();
        public EventAggregator Events { get; } = new EventAggregator();
        public List<OperationExecutedEventArgs> Executed { get; } = new List<OperationExecutedEventArgs>();

        public DeviceInfoProperty Property(string name, string access)
        {
            // Single throws if the name is missing or appears twice. The access mode is set on the
            // new property, not on the one in the device info.
            var property = new DeviceInfoProperty(Extension.DeviceInfo.Properties.Single(p => p.Name == name));
            property.PropertiesAccess = access;
            return property;
        }

        public OperationExecutedEventArgs[] ExecutedFor(string name)
        {
            // Returns an array snapshot, so the caller can count it without holding the lock.
            lock (Executed)
                return Executed.Where(e => e.Operation.Name == name).ToArray();
        }

        /// <summary>
        /// Checks the condition first, then polls every 10 ms, and gives up with a TimeoutException
        /// after 10 seconds.
        /// </summary>
        public void WaitUntil(Func<bool> condition)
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
            // Stopping comes before clearing, and the container is disposed last, after the
            // controller has been cleared.
            Controller.Stop();
            Controller.Clear();
            Container.Dispose();
        }
    }

    /// <summary>
    /// Collects errors instead of showing them. ApplicationErrors returns a copy taken under the
    /// lock.
    /// </summary>
    public class RecordingErrorManager : IApplicationErrorManager
    {
        private readonly List<ApplicationError> _errors = new List<ApplicationError>();

        public IEnumerable<ApplicationError> ApplicationErrors
        {
            get { lock (_errors) return _errors.ToArray(); }
        }

        public event EventHandler<ApplicationErrorManagerEventArgs> ErrorReported;

        public void ReportError(ApplicationErrorSource applicationErrorSource, string message, Exception ex = null)
        {
            // Forwards to the full overload with no args.
            ReportError(applicationErrorSource, message, null, ex);
        }

        public void ReportError(ApplicationErrorSource applicationErrorSource, string message, object args, Exception ex = null)
        {
            var error = new ApplicationError(applicationErrorSource, message, args, ex);
            lock (_errors)
                _errors.Add(error);
            // The event is raised outside the lock, after the error has been stored.
            ErrorReported?.Invoke(this, new ApplicationErrorManagerEventArgs(error));
        }
    }
}
