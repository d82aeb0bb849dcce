/*
 * The device's values as the extension keeps them: filled from the simulated device when the
 * extension is initialized, then from each operation the communication controller runs (common,
 * single-channel and all-channels properties), until the extension is unloaded (which ends its
 * scheduled reads); and the service
 * that runs an operation right away.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Interfaces;
using lanleLor.Communication.Operations;
using Xunit;

namespace Tests.Communication
{
    /// <summary>
    /// Checks where the extension keeps what the device answers, with its common and per-channel
    /// data, and the service that runs an operation at once.
    /// </summary>
    public class DeviceDataTests
    {
        [Fact]
        public void WhatTheDeviceAnswers_IsKeptInTheExtensionsCommonAndChannelData_UntilUnload_WhichEndsItsScheduledReads()
        {
            using (var fixture = new CommunicationFixture())
            {
                var extension = fixture.Extension;
                // Initialize fills the data from the simulated device, which starts with Counter
                // 300 and Temperature 19 on channel 1.
                extension.Initialize(new lanleLorContext(fixture.Container), "1.2");
                // The dictionaries are taken once and asserted on later, so they have to reflect
                // updates made after this line.
                var common = extension.LifetimeScope.Resolve<CommonData>().ReadAsDictionary;
                var channels = extension.LifetimeScope.Resolve<DataExtension>().DataExt
                    .Select(data => (IDictionary<string, object>)(object)data.Read).ToArray();
                // Initially the value is the integer 300. After an operation runs, the asserts
                // below expect the raw answer bytes instead.
                Assert.Equal(300, common["Counter"]);
                Assert.Equal(19, channels[1]["Temperature"]);

                var counter = fixture.Property("Counter", "Direct");
                var temperature = fixture.Property("Temperature", "Direct");
                var singleChannelTemperature = fixture.Property("Temperature", "Direct");
                // Marked SingleChannel, so this read only updates channel 0, and channel 1 keeps
                // 19.
                singleChannelTemperature.ChannelsAware = "SingleChannel";
                extension.SimulatedDevice.Write(counter, 0, new byte[] { 1, 45 });
                extension.SimulatedDevice.Write(temperature, 0, new byte[] { 22 });
                extension.SimulatedDevice.Write(temperature, 1, new byte[] { 23 });
                fixture.Controller.StartAutomaticMode();

                fixture.Controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[]
                    { new OperationRequest(counter), new OperationRequest(singleChannelTemperature) }, Priority.Normal);
                Assert.Equal(new byte[] { 1, 45 }, common["Counter"]);
                Assert.Equal(new byte[] { 22 }, channels[0]["Temperature"]);
                Assert.Equal(19, channels[1]["Temperature"]);

                // Left as it comes from the device info, this Temperature read reaches channel 1
                // as well and stores 23 there.
                fixture.Controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[] { new OperationRequest(temperature) }, Priority.Normal);
                Assert.Equal(new byte[] { 23 }, channels[1]["Temperature"]);

                fixture.Controller.Schedule(new OperationRequest(counter), Priority.Normal, ExecutionMode.Cyclical);
                // Unload removes the cyclical read, and from then on results no longer reach the
                // extension's data.
                extension.Unload(null);
                Assert.False(fixture.Controller.HasCyclicalOperations);
                extension.SimulatedDevice.Write(counter, 0, new byte[] { 1, 46 });
                fixture.Controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[] { new OperationRequest(counter) }, Priority.Normal);
                // The device now holds 1, 46, but the common data keeps 1, 45.
                Assert.Equal(new byte[] { 1, 45 }, common["Counter"]);
            }
        }

        [Fact]
        public void ReadChangeHandlers_OutlastAReset_AndARemoveAfterItDetachesThem()
        {
            // Runs on a bare CommonData, without any fixture.
            var data = new CommonData();
            var changed = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler handler = (sender, args) => changed.Add(args.PropertyName);
            data.ReadPropertyChanged += handler;

            // The handler survives Reset, so the change after it is still reported.
            data.Reset();
            data.Read.Counter = 1;
            data.ReadPropertyChanged -= handler;
            data.Reset();
            // After the handler is removed, neither the second Reset nor this change reports
            // anything, and the handler count drops to 0.
            data.Read.Counter = 2;

            Assert.Equal(new[] { "Counter" }, changed);
            Assert.Equal(0, data.EventHandlerCounter);
        }

        [Fact]
        public void CommunicationService_RunsTheOperationRightAway_AndReturnsItsResults()
        {
            using (var fixture = new CommunicationFixture())
            {
                var counter = fixture.Property("Counter", "Direct");
                fixture.Extension.SimulatedDevice.Write(counter, 0, new byte[] { 1, 44 });

                // The controller is never started here, because the service runs the operation
                // directly and returns its results.
                var results = fixture.Container.Resolve<ICommunicationService>()
                    .ExecuteOperation(new DirectReadOperation(new OperationRequest(counter), fixture.Extension.DeviceInfo));

                var result = Assert.Single(results);
                Assert.Equal(ExecutionResult.Success, result.Result);
                Assert.Equal(new byte[] { 1, 44 }, result.Value);
                Assert.Empty(fixture.Errors.ApplicationErrors);
            }
        }
    }
}
