/*
 * The EG/A jobs through the program's own classes in simulation mode: the extension found for its
 * device type and joined to the program, its channel view filled from the initial reads, the
 * periodic receive-indicator and field-strength reads that activate chips, read their IDs and blink
 * the slot that received, and the diagnostic-mode operations the program's factory manager picks
 * for the description's properties. The gateway's chips hold a Visibility, so every test that
 * creates the device runs only where PresentationCore loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Knx.Bus.Common;
using Knx.Falcon;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.EnOcean;
using lanleLor.EnOcean.Model;
using lanleLor.EnOcean.Operations;
using lanleLor.EnOcean.ViewModels;
using lanleLor.Extensibility;
using Tests.Core;
using Xunit;

namespace Tests.EnOcean
{
    /// <summary>
    /// Each test builds its own SimulatedGateway inside a using block, so the gateway's
    /// communication controller is stopped and cleared when the test ends, even after a failed
    /// assertion.
    /// </summary>
    public class EnOceanJobsTests
    {
        [Fact]
        public void DeviceType_HasOneExtension_JoinedWithItsModuleAndSimulatedDevice()
        {
            using (var gateway = new SimulatedGateway())
            {
                // Assert.Single with a predicate requires exactly one loaded extension for this
                // device type, so a second extension claiming the same type would fail here as
                // surely as none.
                Assert.Single(gateway.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == EnOceanExtension.DeviceType);
                // The cast to ExtensionBase reaches the extension's own lifetime scope, and the
                // registrations are checked there rather than in the program's container the
                // gateway was built on.
                var scope = ((ExtensionBase)gateway.Extension).LifetimeScope;
                Assert.True(scope.IsRegistered<IEgaDevice>());
                Assert.True(scope.IsRegistered<EgaExtensionViewModel>());
                // The key is read straight from the simulated device, without going through the
                // controller; the cast to byte[] makes a non-array value fail with an
                // InvalidCastException instead of an assertion.
                Assert.Equal(10, ((byte[])gateway.Extension.SimulatedDevice.Read("Read.Ch0_1.FieldStrength")).Length);
            }
        }

        [WindowsPresentationFact]
        public void ChannelView_ShowsTheDeviceInfoOfTheInitialReads_And32ChannelsOfFiveChips()
        {
            using (var gateway = new SimulatedGateway())
            {
                // The initial reads run before Load, and the view values asserted below are those
                // the reads bring in; Success is the result of waiting until every scheduled
                // request has executed.
                Assert.Equal(ExecutionResult.Success, gateway.ReadInitially());

                gateway.Extension.Load();

                var view = Assert.IsType<EgaExtensionViewModel>(((ExtensionBase)gateway.Extension).ViewModel);
                var tab = Assert.IsType<EgaChannelViewModel>(view.CurrentViewModel);
                // These numbers are the same as those of the 12-byte record decoded in
                // EnOceanRulesTests, so the view shows the device-information record as read.
                Assert.Equal(32, tab.DeviceInfoViewModel.NumberOfRxChannels);
                Assert.Equal(8, tab.DeviceInfoViewModel.NumberOfTxChannels);
                Assert.Equal(12, tab.DeviceInfoViewModel.NumberOfDeviceNodes);
                Assert.Equal("01-02-03 04:05:06", tab.DeviceInfoViewModel.LastConfigurationDownload);
                Assert.Equal(40, tab.DeviceInfoViewModel.NumberOfCommunicationObjects);
                // Every one of the 32 channels holds five chips, giving 160 chip slots in all.
                Assert.Equal(32, tab.Device.ChannelsManager.Channels.Count);
                Assert.All(tab.Device.ChannelsManager.Channels, channel => Assert.Equal(5, channel.Chips.Count()));
            }
        }

        [WindowsPresentationFact]
        public void EnteringTheChannelView_PollsStrengthsAndIndicators_ReadsChipIds_AndBlinksTheReceivingSlot()
        {
            using (var gateway = new SimulatedGateway())
            {
                gateway.ReadInitially();
                gateway.Extension.Load();
                var tab = (EgaChannelViewModel)((EgaExtensionViewModel)((ExtensionBase)gateway.Extension).ViewModel).CurrentViewModel;
                var channels = tab.Device.ChannelsManager.Channels;
                // The handler is attached before OnEnter, so a blink raised by the first poll is
                // not missed.
                var blinked = false;
                channels[1].BlinkCommand.BlinkCommandExecuted += (sender, e) => blinked = true;

                tab.OnEnter();

                // Asserted right after OnEnter without waiting, so the help request must already
                // have been made by the time OnEnter returns.
                Assert.True(gateway.Help.Asked);
                // WaitUntil polls every 10 ms and throws TimeoutException after 10 s; the test
                // waits on both conditions together because the blink and the chip ID come from
                // separate periodic reads.
                SimulatedGateway.WaitUntil(() => blinked && channels[0].Chips.First().ChipId == "ID 08 0C 0D 0E");
                var chip = channels[0].Chips.First();
                Assert.True(chip.IsActive);
                Assert.Equal(0x41, chip.SignalStrength);
                Assert.Equal(4, chip.SignalStrengthLevel);
                Assert.True(channels[1].Chips.First().IsActive);
                // Channel 1's chip ID is read by its own operation and can arrive after the
                // condition above was met, so it gets its own wait.
                SimulatedGateway.WaitUntil(() => channels[1].Chips.First().ChipId == "ID 12 0C 0D 0E");
                // Channel 2's first chip stays inactive, so chips become active slot by slot from
                // the reads, not for the whole view at once.
                Assert.False(channels[2].Chips.First().IsActive);
            }
        }

        /// <summary>
        /// Slot 4 of channel 12 is byte 256 of the chip-ID table: item 1, offset 0, four bytes.
        /// </summary>
        [WindowsPresentationFact]
        public void ChipIdRead_AddressesTheSlotInTheResourceTable()
        {
            using (var gateway = new SimulatedGateway())
            {
                // The chip-ID read is scheduled straight on the device, with no initial reads and
                // no Load beforehand.
                gateway.Device.ScheduleReadChipIdOperations(12, 4);

                // The property holds no byte[] until the request has been written, so the wait
                // ends at the first write.
                SimulatedGateway.WaitUntil(() => gateway.Extension.SimulatedDevice.Read("Obj4.Prop202") is byte[]);
                // The whole 10-byte request is compared, trailing zeros included.
                Assert.Equal(new byte[] { 9, 1, 0, 4, 0, 0, 0, 0, 0, 0 }, (byte[])gateway.Extension.SimulatedDevice.Read("Obj4.Prop202"));
            }
        }

        [Fact]
        public void DiagnosticModeProperties_GetTheEnOceanOperations_WhichWriteCommandParametersAndStart()
        {
            using (var gateway = new SimulatedGateway())
            {
                // The operation factory manager comes from the extension's scope, so the factories
                // it picks from are those the extension registered.
                var factories = ((ExtensionBase)gateway.Extension).LifetimeScope.Resolve<IOperationFactoryManager>();
                var deviceInfo = gateway.Extension.DeviceInfo;

                IOperation OperationFor(string name)
                {
                    // Single throws if the description has no property of that name or has more
                    // than one.
                    var property = deviceInfo.Properties.Single(p => p.Name == name);
                    return factories.GetOperation(new OperationRequest(property, (byte)1), property.PropertiesAccessMode, deviceInfo, false, false);
                }

                // IsType demands the exact operation type; a derived type would fail.
                var enter = Assert.IsType<EnterDiagnosticModeOperation>(OperationFor("EnterDiagnosticMode"));
                var leave = Assert.IsType<LeaveDiagnosticModeOperation>(OperationFor("LeaveDiagnosticMode"));

                // A RecordingGateway replaces the simulated device here, so every write and read
                // the operation makes is captured in call order.
                var device = new RecordingGateway();
                var result = enter.Execute(device, 0, 0).Single();
                // The result is the status that RecordingGateway's read returns, so this checks
                // that the status read is passed through as the operation's result.
                Assert.Equal(CommandStatus.StartStopDiagnosticModeOkDataAccepted, result.Value);
                // command id 0x26, the parameter block starting with the mode code, the start flag,
                // then the status read
                Assert.Equal(new[] { "201:38", "202:0", "203:1", "read 204" }, device.Exchanges.Select(e => e.Split(',')[0]));

                // The list is cleared so the leave operation's exchanges are compared on their
                // own.
                device.Exchanges.Clear();
                // ToList enumerates the results so the exchanges happen even if Execute yields
                // them lazily; the results themselves are not checked.
                leave.Execute(device, 0, 0).ToList();
                // Split(',')[0] keeps each write's property ID and first data byte only; leaving
                // differs from entering only in the mode code, 1 instead of 0, at property 202.
                Assert.Equal(new[] { "201:38", "202:1", "203:1", "read 204" }, device.Exchanges.Select(e => e.Split(',')[0]));
            }
        }

        /// <summary>
        /// A gateway on the bus: records what it is written and read, and answers a status read
        /// with "diagnostic mode command accepted".
        /// </summary>
        private sealed class RecordingGateway : IDeviceAccess
        {
            /// <summary>
            /// Writes are recorded as "property:byte,byte,…" and reads as "read property", in the
            /// order they happen.
            /// </summary>
            public List<string> Exchanges { get; } = new List<string>();

            public void WriteProperty(DeviceInfoProperty property, int channel, byte[] data)
            {
                // Writes and reads both lock the list, so calls from other threads append one
                // entry at a time.
                lock (Exchanges)
                    Exchanges.Add($"{property.PropertyId}:{string.Join(",", data)}");
            }

            public object ReadPropertyValue(DeviceInfoProperty property, int channel)
            {
                lock (Exchanges)
                    Exchanges.Add($"read {property.PropertyId}");
                // Every read, of any property, answers with the same accepted status.
                return (int)CommandStatus.StartStopDiagnosticModeOkDataAccepted;
            }

            /// <summary>
            /// The remaining members do nothing, return null or default values, or throw
            /// NotSupportedException, so an operation that relied on them would fail the test.
            /// </summary>
            public IndividualAddress IndividualAddress => null;
            public OpenConnectionResult OpenConnection(ConnectionConfiguration connectionConfiguration, string address) => null;
            public OpenConnectionResult OpenConnection(IConnectionInterface connectionInterface, string address) => null;
            public void CloseConnection() { }
            public byte[] ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements) => throw new NotSupportedException();
            public object ReadPropertyValueFromAllChannels(DeviceInfoProperty property) => throw new NotSupportedException();
            public byte[] ReadMemory(uint startAddress, int count) => throw new NotSupportedException();
            public bool GetProgrammingMode() => false;
            public BusConnectionState TestConnection(ConnectorParameters connectorParameters) => default(BusConnectionState);
            public Task<TimeSpan> MasterResetAsync(IConnectionInterface connectionInterface, string address) => Task.FromResult(TimeSpan.Zero);
        }
    }
}
