/*
 * A UD/S dimmer actuator connected as a user connects it in simulation mode: picked in the
 * program's simulation list and connected through the mediator (see SimulatedProgram), so the
 * version is the one the simulated device answers and the after-connect reads have run. The UD/S
 * loads only under the brands its extension names, so the program runs under one of them.
 */
using System;
using System.Threading;
using Extension.Uds.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Dali
{
    public sealed class UdsFixture : IDisposable
    {
        private readonly SimulatedProgram _program = new SimulatedProgram(BrandingMode.ExtensionDefault);

        public UdsFixture(ushort deviceType)
        {
            var result = _program.Connect(deviceType).Result;
            if (result.MediationResult != MediationResult.Success)
                throw new InvalidOperationException($"The simulated UD/S did not connect: {result.MediationResult}");
            _program.CommunicationController.RefreshRate = 200;
        }

        public ExtensionsManager ExtensionsManager => _program.ExtensionsManager;
        public IExtension Extension => _program.Extension;

        /// <summary>
        /// The device the extension's view model drives, from the extension's lifetime scope.
        /// </summary>
        public IUdsDevice Device => (IUdsDevice)_program.Device;

        /// <summary>
        /// The last frame the device got on its function property (object 7, property 201).
        /// </summary>
        public byte[] LastFrame => (byte[])Extension.SimulatedDevice.Read("Obj7.Prop201");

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
