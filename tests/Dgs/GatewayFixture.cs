/*
 * A DALI gateway or light controller connected as a user connects it in simulation mode: picked in the
 * program's simulation list and connected through the mediator (see SimulatedProgram), so the device type
 * and application version are the ones the connection read from the simulated device. Where WPF is
 * missing, the mediator stops inside extension.Initialize (the gateways' modules register WPF view
 * models), and the steps the program takes from there are run here as written, because WPF is missing:
 * the extension's lifetime scope is begun from the program's container (its controllers, connection,
 * help panel and event aggregator) with the module's device but without its view models; then the
 * mediator's version check with the connection's ApplicationVersion, LoadVersionDependantProperties and
 * the communication speed; then what the busy screen's Start does (ExtensionInitializationProgressViewModel):
 * the after-connect requests taken, the extension's own after-connect step run, the requests' operations
 * scheduled and waited for. A refusal or a failed after-connect read ends the connection in the program,
 * so it fails the fixture. Not run: the rest of ExtensionBase.Initialize (its data, channel list), the
 * mediator's refreshable reads (the gateways describe no properties) and the extension's Load (WPF).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Dgs
{
    public sealed class GatewayFixture : IDisposable
    {
        private readonly SimulatedProgram _program;

        public GatewayFixture(ushort deviceType, BrandingMode branding = BrandingMode.DRAVEVIO)
        {
            _program = new SimulatedProgram(branding);
            if (ExtensionsManager.LoadedExtensions.All(e => e.DeviceInfo.DeviceType != deviceType))
                return;

            var result = _program.Connect(deviceType).Result;
            if (Extension?.DeviceInfo.DeviceType != deviceType)
                throw new InvalidOperationException($"Connecting 0x{deviceType:X4} from the simulation list opened {Extension?.DeviceInfo.DeviceType}");
            if (_program.StoppedAtWpf == null)
            {
                if (result.MediationResult != MediationResult.Success)
                    throw new InvalidOperationException($"The simulated gateway did not connect: {result.MediationResult}");
                return;
            }

            var extension = (ExtensionBase)Extension;
            var connection = _program.ConnectionController;
            var scope = _program.Container.BeginLifetimeScope(builder =>
            {
                builder.RegisterInstance(extension).As<IExtension>().ExternallyOwned();
                builder.RegisterType(DeviceType).AsSelf().InstancePerLifetimeScope();
            });
            typeof(ExtensionBase).GetProperty(nameof(ExtensionBase.LifetimeScope)).SetValue(extension, scope);
            if (!extension.CheckApplicationVersion(connection.ApplicationVersion, out var message))
                throw new InvalidOperationException(message);
            extension.LoadVersionDependantProperties(System.Version.Parse(connection.ApplicationVersion));

            Controller.SetCommunicationSpeed(Controller.Communication.SimulationEnabled ? CommunicationSpeed.Normal : CommunicationSpeed.Slow);
            var operationRequests = extension.GetOperationRequestsToBeExecutedAfterConnecting().ToArray();
            extension.PerformInitializationAfterConnectionIsEstablishedAsync(Controller, null).Wait();
            var failed = new List<string>();
            EventHandler<OperationExecutedEventArgs> recordFailed = (sender, e) =>
            {
                if (e.ExecutionResult != ExecutionResult.Success)
                    lock (failed)
                        failed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            };
            Controller.OperationExecuted += recordFailed;
            var afterConnectResult = Controller.ScheduleAndWaitUntilExecutedAsync(operationRequests.Select(or => or.Operation), Priority.Normal).Result;
            Controller.OperationExecuted -= recordFailed;
            if (afterConnectResult != ExecutionResult.Success)
                throw new InvalidOperationException($"The after-connect reads ended {afterConnectResult}: {string.Join(", ", failed)}");
            Controller.RefreshRate = 200;
        }

        public ExtensionsManager ExtensionsManager => _program.ExtensionsManager;
        public IExtension Extension => _program.Extension;
        public ICommunicationController Controller => _program.CommunicationController;
        public IEnumerable<SimulatedDevicesGroup> SimulationList => _program.SimulationList;
        public Communication.RecordingErrorManager ErrorManager => _program.ErrorManager;

        /// <summary>
        /// The device the extension's container hands to its view models (the extension's type argument).
        /// </summary>
        public object Device => _program.Device;

        private Type DeviceType
        {
            get
            {
                var type = Extension.GetType();
                while (!type.IsGenericType)
                    type = type.BaseType;
                return type.GetGenericArguments()[0];
            }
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

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
