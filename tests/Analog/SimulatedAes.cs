/*
 * The AE/S connected as a user connects it in simulation mode: picked in the program's simulation
 * list and connected through the mediator (see SimulatedProgram), with its after-connect reads run;
 * its device comes from the extension's own module. Load (the view models) needs WPF.
 */
using System;
using lanleLor.Aes.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Analog
{
    internal sealed class SimulatedAes : IDisposable
    {
        private readonly SimulatedProgram _program = new SimulatedProgram();

        public SimulatedAes()
        {
            Result = _program.Connect("AE/S", "AE/S").Result.MediationResult;
            Controller.RefreshRate = 200;
        }

        public MediationResult Result { get; }
        public ExecutionResult? AfterConnectResult => _program.AfterConnectResult;
        public IExtension Extension => _program.Extension;
        public ICommunicationController Controller => _program.CommunicationController;
        public IAesDevice Device => (IAesDevice)_program.Device;

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
