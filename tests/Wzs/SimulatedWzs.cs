/*
 * The weather station connected as a user connects it in simulation mode: picked in the program's
 * simulation list and connected through the mediator (see SimulatedProgram), with its after-connect
 * and refreshable reads scheduled; its model, properties filter, firmware services and tabs' data
 * come from the extension's own module. Load (the tabs' view models) needs WPF.
 */
using System;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using Tests.Application;

namespace Tests.Wzs
{
    internal sealed class SimulatedWzs : IDisposable
    {
        private readonly SimulatedProgram _program = new SimulatedProgram();

        public SimulatedWzs()
        {
            Extension = _program.ExtensionsManager.LoadedExtensions.Single(e => e.DeviceInfo.DeviceType == lanleLor.Wzs.WzsExtension.DeviceType);
        }

        public SimulatedProgram Program => _program;
        public IExtension Extension { get; private set; }
        public ICommunicationController Controller => _program.CommunicationController;
        public ILifetimeScope Scope => ((ExtensionBase)Extension).LifetimeScope;

        /// <summary>
        /// Picks the weather station in the simulation list and connects as Simulate does.
        /// </summary>
        public MediationResult Connect()
        {
            var result = _program.Connect("WZ/S", "WZ/S").Result;
            Extension = _program.Extension;
            Controller.RefreshRate = 200;
            return result.MediationResult;
        }

        public void Dispose()
        {
            _program.Dispose();
        }
    }
}
