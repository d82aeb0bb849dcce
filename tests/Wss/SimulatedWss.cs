/*
 * The WS/S connected as a user connects it in simulation mode: picked in the program's simulation
 * list and connected through the mediator (see SimulatedProgram), with its after-connect reads run;
 * its device comes from the extension's own module. Load (the view models) needs WPF. The
 * simulated device can be set up before connecting.
 */
using System;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using lanleLor.Wss.Model;
using Tests.Application;

namespace Tests.Wss
{
    internal sealed class SimulatedWss : IDisposable
    {
        public const ushort DeviceType = 41116;
        private readonly SimulatedProgram _program = new SimulatedProgram();

        public SimulatedWss()
        {
            Extension = _program.ExtensionsManager.LoadedExtensions.Single(e => e.DeviceInfo.DeviceType == DeviceType);
        }

        public IExtension Extension { get; }
        public ICommunicationController Controller => _program.CommunicationController;
        public IWssDevice Device => (IWssDevice)_program.Device;

        /// <summary>
        /// Picks the WS/S in the simulation list and connects as Simulate does; the after-connect
        /// reads' result.
        /// </summary>
        public ExecutionResult? Connect()
        {
            _program.Connect(DeviceType).Wait();
            Controller.RefreshRate = 200;
            return _program.AfterConnectResult;
        }

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
