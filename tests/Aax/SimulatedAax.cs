/*
 * An AA/A or AA/S connected as a user connects it in simulation mode: picked in the program's
 * simulation list and connected through the mediator (see SimulatedProgram), with its after-connect
 * reads run; its device comes from the extension's own module. Load and the extension's view
 * models need WPF.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using lanleLor.Aax.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Aax
{
    internal sealed class SimulatedAax : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly BlockingCollection<string> _executed = new BlockingCollection<string>();
        private readonly SimulatedProgram _program = new SimulatedProgram();

        public SimulatedAax(ushort deviceType)
        {
            Result = _program.Connect(deviceType).Result;
            Controller.RefreshRate = 200;
            Controller.OperationExecuted += (sender, e) => _executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
        }

        public MediationResultWithDescription Result { get; }
        public ExecutionResult? AfterConnectResult => _program.AfterConnectResult;
        public ExtensionsManager ExtensionsManager => _program.ExtensionsManager;
        public IExtension Extension => _program.Extension;
        public ICommunicationController Controller => _program.CommunicationController;
        public IAaxDevice Device => (IAaxDevice)_program.Device;

        /// <summary>
        /// Names and results of the next operations the controller executes.
        /// </summary>
        public List<string> TakeExecuted(int count)
        {
            var taken = new List<string>();
            while (taken.Count < count && _executed.TryTake(out var name, Wait))
                taken.Add(name);
            return taken;
        }

        /// <summary>
        /// The bytes last written to a property of the simulated device.
        /// </summary>
        public byte[] Written(byte objectId, byte propertyId)
        {
            return (byte[])Extension.SimulatedDevice.Read($"Obj{objectId}.Prop{propertyId}");
        }

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
