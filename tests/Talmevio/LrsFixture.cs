/*
 * An LR/S light controller connected as a user connects it in simulation mode: picked in the
 * program's simulation list and connected through the mediator (see SimulatedProgram), so the
 * version is the one the simulated device answers and the after-connect reads have run.
 */
using System;
using System.Threading;
using Autofac;
using Extension.LightDevices.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Talmevio
{
    public sealed class LrsFixture : IDisposable
    {
        private readonly SimulatedProgram _program = new SimulatedProgram(BrandingMode.ExtensionDefault);

        public LrsFixture(ushort deviceType)
        {
            var result = _program.Connect(deviceType).Result;
            if (result.MediationResult != MediationResult.Success)
                throw new InvalidOperationException($"The simulated LR/S did not connect: {result.MediationResult}");
            _program.CommunicationController.RefreshRate = 200;
        }

        public ExtensionsManager ExtensionsManager => _program.ExtensionsManager;
        public IExtension Extension => _program.Extension;
        public ICommunicationController Controller => _program.CommunicationController;

        /// <summary>
        /// The device the extension's view model drives, from the extension's lifetime scope.
        /// </summary>
        public XLrsxDevice Device => (XLrsxDevice)_program.Device;

        /// <summary>
        /// The value last written to a property of the simulated controller.
        /// </summary>
        public byte[] Written(byte objectId, byte propertyId) => (byte[])Extension.SimulatedDevice.Read($"Obj{objectId}.Prop{propertyId}");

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
