/*
 * The output the user picks for the connection: the extension's channel list hands it to the
 * program's connection controller, whose selected channel the loaded extension's channel data
 * and the panels' Write command follow.
 */
using System;
using Autofac;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Core;
using Tests.Extensibility;
using Xunit;

namespace Tests.Application
{
    public class SelectedChannelTests
    {
        /// <summary>
        /// The test device's second channel answers 19, its first 21 (TestDevice.sim).
        /// </summary>
        private const int SecondChannelTemperature = 19;

        [Fact]
        public void SelectingTheSecondChannel_MakesTheConnectedExtensionsDataThatChannels()
        {
            using (var program = new SimulatedProgram())
            {
                program.Connect("", "TD/S 2.1").Wait();
                var extension = (ExtensionBase)program.Extension;
                program.ConnectionController.SelectedChannel = 1;

                Assert.Equal(SecondChannelTemperature, Convert.ToInt32(extension.LifetimeScope.Resolve<DataExtension>().Data.Read.Temperature));
            }
        }

        /// <summary>
        /// The list shows the outputs numbered from 1; picking output 2 selects channel index 1.
        /// </summary>
        [WindowsPresentationFact]
        public void PickingOutputTwoInTheChannelList_SelectsTheSecondChannelOfTheConnection()
        {
            using (var files = new ApplicationTestFiles())
            {
                var connection = new Connection(files, new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding()));
                connection.Communication.EnableSimulation();
                var extension = new OutputsDevice(new TestBranding(), 0);
                extension.OnCreate();

                // As the mediator does for a device without an application object.
                extension.Initialize(connection.Context, "1.2");
                connection.ExtensionsManager.SetMatchingExtension(extension);
                extension.ChannelsListViewModel.SelectedChannel = 1;

                Assert.Equal(new[] { "1", "2" }, extension.ChannelsListViewModel.DeviceChannels);
                Assert.Equal(1, connection.Controller.SelectedChannel);
                Assert.Equal(SecondChannelTemperature, Convert.ToInt32(extension.LifetimeScope.Resolve<DataExtension>().Data.Read.Temperature));
            }
        }

        /// <summary>
        /// The program's connection controller with its communication, both registered in the
        /// container the extensions' scopes begin from.
        /// </summary>
        private sealed class Connection
        {
            public Connection(ApplicationTestFiles files, ExtensionsManager extensionsManager)
            {
                var settings = new SettingsManager(files.ConfigurationFile);
                var eventAggregator = new EventAggregator();
                ExtensionsManager = extensionsManager;
                Communication = new KnxCommunication(new Falcon5DeviceAccess(), new SimulatedDeviceAccess(extensionsManager));
                SimulationMode = new SimulationMode(Communication);
                var communicationController = new CommunicationController(Communication, null, null, eventAggregator, null, TimeDrivenCommandQueue.Instance, null);
                Controller = new ConnectionController(extensionsManager, Communication, settings, eventAggregator, null,
                    new ConnectionDisconnectTimer(settings, eventAggregator), new RefreshService(), SimulationMode,
                    new ConnectionsManagerService(settings), null, new DispatcherService(), communicationController);

                var builder = new ContainerBuilder();
                builder.RegisterInstance(communicationController).As<ICommunicationController>();
                builder.RegisterInstance(Controller).As<IConnectionController>();
                Context = new lanleLorContext(builder.Build());
            }

            public ExtensionsManager ExtensionsManager { get; }
            public KnxCommunication Communication { get; }
            public SimulationMode SimulationMode { get; }
            public ConnectionController Controller { get; }
            public lanleLorContext Context { get; }
        }

        /// <summary>
        /// The test device with a channel list that, like the shutter actuators', names only its
        /// number of outputs. The extensions manager does not create it (its number is no service).
        /// </summary>
        private sealed class OutputsDevice : TestDeviceExtension
        {
            public OutputsDevice(IBranding branding, int notCreatedByTheExtensionsManager)
                : base(branding)
            {
            }

            public override void Initialize(lanleLorContext lanleLorContext)
            {
                ChannelsListViewModel = new ChannelsListViewModel { NumberOfChannels = DeviceInfo.NumberOfInputChannels };
                base.Initialize(lanleLorContext);
            }
        }
    }
}
