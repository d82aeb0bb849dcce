/*
 * The DALI pages of lanleLor.Talmevio as their navigation joins them: the Talmevio module as the
 * program gets it (GetTalmevioModule(true)), the communication controller of the program's service
 * with the test device simulated, and the commands manager made by the module's factory from the
 * common write data and the write command, as LightNavigationChannelsViewModel makes it. The write
 * command is the host's (the connection controller's common write, which needs the connected
 * extension's property list): here it records the name and the bytes the commands manager stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Configuration;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio;
using lanleLor.Talmevio.Communication;
using Microsoft.Practices.Prism.Events;
using Tests.Application;
using Tests.Communication;

namespace Tests.Talmevio
{
    public sealed class DaliPagesFixture : IDisposable
    {
        private readonly ApplicationTestFiles _files = new ApplicationTestFiles();

        public DaliPagesFixture(bool newGeneration)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule(ProgramModule.ForFirstUse());
            builder.RegisterInstance(Communication.Container.Resolve<ICommunicationControllerService>()).As<ICommunicationControllerService>();
            builder.RegisterInstance(EventAggregator).As<IEventAggregator>();
            Container = builder.Build();

            Description = new LightDeviceDescription
            {
                IsDali = true,
                IsDaliNewGeneration = newGeneration,
                NumberOfGroups = 16,
                DaliParams = new DaliDeviceParams { NumberOfOutputs = 2 },
                DeviceSettings = new LightDeviceSettings(new SettingsManager(_files.ConfigurationFile))
            };
            var write = (IDictionary<string, object>)CommonData.Write;
            var writeCommand = new DelegateBasedCommand<string>(name => Sent.Add(Tuple.Create(name, (byte[])write[name])));
            CommandsManager = Container.Resolve<DaliCommandsManager.Factory>()(write, writeCommand,
                Container.Resolve<IEnumerable<IGroupListener>>(), Container.Resolve<ICommunicationControllerService>(), Description);
            Communication.Controller.StartAutomaticMode();
        }

        public CommunicationFixture Communication { get; } = new CommunicationFixture();
        public IContainer Container { get; }
        public IEventAggregator EventAggregator { get; } = new EventAggregator();
        public CommonData CommonData { get; } = new CommonData();
        public LightDeviceDescription Description { get; }
        public DaliCommandsManager CommandsManager { get; }

        /// <summary>
        /// The names and bytes handed to the write command, in order.
        /// </summary>
        public List<Tuple<string, byte[]>> Sent { get; } = new List<Tuple<string, byte[]>>();

        public byte[] LastSent(string name) => Sent.Last(s => s.Item1 == name).Item2;

        /// <summary>
        /// Waits until the simulated gateway holds the frame under the name of the command's property.
        /// </summary>
        public void WaitForWritten(string propertyName, params byte[] frame)
        {
            Communication.WaitUntil(() => Communication.Extension.SimulatedDevice.Read(propertyName) is byte[] written && written.SequenceEqual(frame));
        }

        /// <summary>
        /// Waits until the simulated gateway's command property (object 7, property 201) holds the frame.
        /// </summary>
        public void WaitForGatewayCommand(params byte[] frame)
        {
            Communication.WaitUntil(() => Communication.Extension.SimulatedDevice.Read("Obj7.Prop201") is byte[] written && written.SequenceEqual(frame));
        }

        public void Dispose()
        {
            Container.Dispose();
            Communication.Dispose();
            _files.Dispose();
        }

        /// <summary>
        /// The module as TalmevioExtensionBase.GetModule gets it for every connection.
        /// </summary>
        private sealed class ProgramModule : TalmevioModule
        {
            public static TalmevioModule ForFirstUse() => GetTalmevioModule(true);
        }
    }
}
