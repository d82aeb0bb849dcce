/*
 * An energy meter connected as a user connects it in simulation mode: picked in the program's
 * simulation list and connected through the mediator (see SimulatedProgram), with its after-connect
 * reads run; its device comes from the extension's own module.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;
using Tests.Application;

namespace Tests.Quasator
{
    internal sealed class SimulatedEnergyMeter : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly SimulatedProgram _program = new SimulatedProgram();

        public SimulatedEnergyMeter(ushort deviceType)
        {
            Result = _program.Connect(deviceType).Result;
            Controller.RefreshRate = 200;
        }

        public MediationResultWithDescription Result { get; }
        public ExecutionResult? AfterConnectResult => _program.AfterConnectResult;
        public ExtensionsManager ExtensionsManager => _program.ExtensionsManager;
        public IExtension Extension => _program.Extension;
        public string ApplicationVersion => _program.ConnectionController.ApplicationVersion;
        public ICommunicationController Controller => _program.CommunicationController;
        public IEnergyDevice Device => (IEnergyDevice)_program.Device;

        /// <summary>
        /// Names and results of the operations the controller executes from now on.
        /// </summary>
        public BlockingCollection<string> RecordExecuted()
        {
            var executed = new BlockingCollection<string>();
            Controller.OperationExecuted += (sender, e) => executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            return executed;
        }

        /// <summary>
        /// Writes a meter's start or stop time through the time view model the metering page's meter
        /// view model builds for a start or stop by time (that view model holds a WPF Visibility).
        /// </summary>
        public void WriteTime(StartOrStop mode, Meter meter, DateTime time, byte day)
        {
            var type = typeof(IEnergyDevice).Assembly.GetType("lanleLor.Quasator.ViewModels.Metrics.QuasatorTimeStartStopViewModel");
            var viewModel = Activator.CreateInstance(type, mode, meter, Device);
            type.GetProperty("Time").SetValue(viewModel, time);
            type.GetProperty("SelectedDay").SetValue(viewModel, day);
            ((ICommand)type.GetProperty("WriteTime").GetValue(viewModel)).Execute(null);
        }

        /// <summary>
        /// Waits until the simulated device holds value as last written to the switch property
        /// (0xCE) of the object.
        /// </summary>
        public bool WaitForWritten(byte objectId, byte[] value)
        {
            return SpinWait.SpinUntil(() => Extension.SimulatedDevice.Read($"Obj{objectId}.Prop206") is byte[] written && written.SequenceEqual(value), Wait);
        }

        public static List<T> Take<T>(BlockingCollection<T> items, int count)
        {
            var taken = new List<T>();
            while (taken.Count < count && items.TryTake(out var item, Wait))
                taken.Add(item);
            return taken;
        }

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
