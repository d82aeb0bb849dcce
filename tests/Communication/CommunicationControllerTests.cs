/*
 * The communication runtime as the program joins it: requests are turned into operations by the
 * operation factories for their access mode, and those operations read and write the simulated
 * device through the communication controller, one time and cyclically. Then the controller's
 * rules: priority order, waiting, clearing, and the error paths.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Impl;
using lanleLor.Communication.Operations;
using Xunit;

namespace Tests.Communication
{
    /// <summary>
    /// Each test builds its own CommunicationFixture in a using block, so the controller is stopped
    /// and cleared and the container disposed even when an assertion fails. Nothing is shared
    /// between tests.
    /// </summary>
    public class CommunicationControllerTests
    {
        [Fact]
        public void RequestsGetTheirAccessModesOperation_AndReadAndWriteTheSimulatedDevice_OnceAndCyclically()
        {
            using (var fixture = new CommunicationFixture())
            {
                var controller = fixture.Controller;
                // Operations only run once automatic mode is started, and here that happens before
                // scheduling, so the batch below runs as soon as it is queued.
                controller.StartAutomaticMode();

                // The WriteOnlyAccess mode makes the factories hand out a WriteOnlyOperation,
                // which writes 7, 1 into the simulated Counter.
                var counterWrite = new OperationRequest(fixture.Property("Counter", "WriteOnlyAccess"), new byte[] { 7, 1 });
                // This read sits after the write in the same batch, so the 7, 1 it is expected to
                // return shows that the write reached the simulated device first.
                var counterRead = new OperationRequest(fixture.Property("Counter", "Direct"));
                // For Temperature in simulation the assertions expect a
                // SimulationReadFromAllChannelsOperation, whose value holds one entry per channel,
                // 21 and 19.
                var temperatures = new OperationRequest(fixture.Property("Temperature", "Direct"));
                // Programming mode is switched on before the read is queued, so the
                // ProgrammingModeReadOperation below returns true.
                fixture.Extension.SimulatedDevice.EnableProgrammingMode();
                // This property is built on the spot rather than taken from the device info, and
                // NoChannels keeps it to a single read.
                var programmingMode = new OperationRequest(new DeviceInfoProperty { Name = "ProgrammingMode", ChannelsAware = "NoChannels" });

                Assert.Equal(ExecutionResult.Success,
                    controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[] { counterWrite, counterRead, temperatures, programmingMode }, Priority.Normal));

                // ToDictionary throws on a duplicate key, so this line also proves that the four
                // requests became four operations of different types.
                var executed = fixture.Executed.ToDictionary(e => e.Operation.GetType());
                Assert.All(executed.Values, e => Assert.Equal(ExecutionResult.Success, e.ExecutionResult));
                Assert.Equal(new byte[] { 7, 1 }, executed[typeof(DirectReadOperation)].Operation.Value);
                Assert.Equal(new object[] { 21, 19 }, (IEnumerable<object>)executed[typeof(SimulationReadFromAllChannelsOperation)].Operation.Value);
                Assert.Equal(true, executed[typeof(ProgrammingModeReadOperation)].Operation.Value);
                Assert.Contains(typeof(WriteOnlyOperation), executed.Keys);
                // The statistics object is the one the fixture handed to the controller. It counts
                // three reads (Counter, Temperature, programming mode) and the one write.
                Assert.Equal(3, fixture.Statistics.SentReadRequests);
                Assert.Equal(1, fixture.Statistics.SentWriteRequests);

                // A cyclical request is run again in every cycle. The wait counts every executed
                // operation named Counter, including any from the batch above.
                controller.Schedule(new OperationRequest(fixture.Property("Counter", "Direct")), Priority.Normal, ExecutionMode.Cyclical);
                fixture.WaitUntil(() => fixture.ExecutedFor("Counter").Length >= 4);
                Assert.True(controller.HasCyclicalOperations);
                // The one-time operations are gone once they have run, so only the cyclical read
                // is left in the executor.
                Assert.Equal(1, controller.PrioritizedExecutor.NumberOfAllOperations);
                Assert.Empty(fixture.Errors.ApplicationErrors);
            }
        }

        [Fact]
        public void TheMostUrgentOperationRunsFirst_ImmediateBeforeAll_AndInSchedulingOrderWithinAPriority()
        {
            // The order list is shared by all five operations, and each one locks it before adding
            // its name.
            using (var fixture = new CommunicationFixture())
            {
                var order = new List<string>();
                var controller = fixture.Controller;
                // All five are queued before StartAutomaticMode, so none can run early and the
                // order depends only on the priorities and the queue.
                controller.Schedule(new RecordingOperation("low", order), Priority.Low);
                controller.Schedule(new[] { new RecordingOperation("high 1", order), new RecordingOperation("high 2", order) }, Priority.High);
                // Queued without a priority. The expected order places it after High and before
                // Low.
                controller.Schedule(new RecordingOperation("normal", order));
                controller.ScheduleOperationForImmediateExecution(new RecordingOperation("immediate", order));

                controller.StartAutomaticMode();
                // Executed grows with each OperationExecuted event, so a count of 5 means every
                // operation has finished.
                fixture.WaitUntil(() => fixture.Executed.Count == 5);

                // The immediate operation comes first, then High, Normal and Low, and the two High
                // operations keep the order they were scheduled in.
                Assert.Equal(new[] { "immediate", "high 1", "high 2", "normal", "low" }, order);
                Assert.Equal(0, controller.PrioritizedExecutor.NumberOfAllOperations);
            }
        }

        [Fact]
        public void CyclicalOperationsRunInEveryCycle_MoreUrgentOneTimeOperationsFirst_LessUrgentOnesBetweenCycles()
        {
            // The executor is used on its own, without a controller or device. TryGetNext hands
            // out elements synchronously, so the order can be checked step by step.
            var executor = new PrioritizedExecutor<string>();
            executor.Schedule(new[] { "a", "b" }, Priority.Normal, ExecutionMode.Cyclic);
            // Once and OneTime are two different mode names, and the expectations below treat both
            // as run-a-single-time.
            executor.Schedule("once", Priority.High, ExecutionMode.Once);
            executor.Schedule("later", Priority.Low, ExecutionMode.OneTime);

            // Takes six elements, with null where nothing is available.
            var taken = Enumerable.Range(0, 6).Select(i => executor.TryGetNext(out var next) ? next.Element : null).ToArray();

            // Trace: High "once" runs first. Low "later" still runs before the first cycle starts
            // and is never repeated. After that a and b alternate for as long as elements are
            // taken.
            Assert.Equal(new[] { "once", "later", "a", "b", "a", "b" }, taken);
            // Removing Normal and everything below it takes out both cyclic elements, so the
            // executor is left empty and without cyclic elements.
            executor.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Normal);
            Assert.False(executor.TryGetNext(out _));
            Assert.False(executor.HasCyclicalElements);
        }

        [Fact]
        public void PublishedPropertyFilters_NarrowTheCyclicalReads_AndALaterFilterTakesBackWhatAnEarlierLeftOut()
        {
            using (var fixture = new CommunicationFixture())
            {
                var controller = fixture.Controller;
                controller.Schedule(new IOperationRequest[]
                {
                    new OperationRequest(fixture.Property("Counter", "Direct")),
                    new OperationRequest(fixture.Property("Temperature", "Direct"))
                }, Priority.Normal, ExecutionMode.Cyclical);
                // The filter service publishes on fixture.Events, the aggregator the controller
                // was created with, and that is how the filters reach the controller.
                var filterService = new CommunicationFilterService(fixture.Events);

                // Applied before the controller starts, so Temperature is never read, although it
                // stays scheduled.
                filterService.FilterRefreshablePropertiesAndResetQueueImmediately(property => property.Name == "Counter");
                controller.StartAutomaticMode();
                fixture.WaitUntil(() => fixture.ExecutedFor("Counter").Length >= 3);
                Assert.Empty(fixture.ExecutedFor("Temperature"));

                // This second filter replaces the first: Temperature is read again and Counter is
                // left out.
                filterService.FilterRefreshableProperties(property => property.Name == "Temperature");
                fixture.WaitUntil(() => fixture.ExecutedFor("Temperature").Length >= 2);
                // A snapshot taken after Temperature's second read. Two more Temperature reads
                // later the Counter count must not have moved.
                var counterReads = fixture.ExecutedFor("Counter").Length;
                fixture.WaitUntil(() => fixture.ExecutedFor("Temperature").Length >= 4);
                Assert.Equal(counterReads, fixture.ExecutedFor("Counter").Length);
                // Both cyclical operations are still scheduled, so a filter skips operations
                // without removing them.
                Assert.Equal(2, controller.PrioritizedExecutor.NumberOfAllOperations);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task SingleExecutionSkipsAnOperationThatIsStillWaiting_AndClearEndsTheWaitWithNothing()
        {
            using (var fixture = new CommunicationFixture())
            {
                var controller = fixture.Controller;
                var order = new List<string>();
                // The controller has not been started, so the first refresh is still waiting when
                // an equal one arrives, and only one ends up in the executor.
                controller.ScheduleOperationForSingleExecution(new RecordingOperation("refresh", order), Priority.Normal);
                controller.ScheduleOperationForSingleExecution(new RecordingOperation("refresh", order), Priority.Normal);
                Assert.Equal(1, controller.PrioritizedExecutor.NumberOfAllOperations);

                // This wait can never finish on its own, because automatic mode is never started
                // in this test.
                var waiting = controller.ScheduleAndWaitUntilExecutedAsync(new[] { new RecordingOperation("never", order) }, Priority.Normal);
                // Clear(false) empties the executor and ends the pending wait with
                // ExecutionResult.Nothing instead of leaving it hanging.
                controller.Clear(false);

                Assert.Equal(ExecutionResult.Nothing, await waiting);
                Assert.Equal(0, controller.PrioritizedExecutor.NumberOfAllOperations);
                // Nothing ran, not even the single refresh.
                Assert.Empty(order);
            }
        }

        [Fact]
        public void FailuresAreReported_AThrowingOperationAsError_ARequestNoFactoryTakesAsAnApplicationError()
        {
            using (var fixture = new CommunicationFixture())
            {
                var controller = fixture.Controller;
                controller.StartAutomaticMode();

                // A RecordingOperation with a null list throws. The controller turns this into an
                // Error result and a Comms application error whose message names the operation.
                Assert.Equal(ExecutionResult.Error, controller.ScheduleAndWaitUntilExecuted(new RecordingOperation("broken", null), Priority.Normal));
                var failed = fixture.ExecutedFor("broken").Single();
                Assert.Equal(ExecutionResult.Error, failed.ExecutionResult);
                Assert.Contains(fixture.Errors.ApplicationErrors, e => e.Source == ApplicationErrorSource.Comms && e.Message.Contains("broken"));

                // No factory writes a direct-access property in simulation.
                var directWrite = new OperationRequest(fixture.Property("Counter", "Direct"), new byte[] { 1 });
                // For this request no factory can supply an operation, so the result is Error and
                // a PropertyHandling error naming the property is reported.
                Assert.Equal(ExecutionResult.Error, controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[] { directWrite }, Priority.Normal));
                Assert.Contains(fixture.Errors.ApplicationErrors, e => e.Source == ApplicationErrorSource.PropertyHandling && e.Message.Contains("Counter"));
            }
        }

        [Fact]
        public void WithoutSimulationTheBusFindsNoInterface_AndSaysSo()
        {
            // Without simulation the fixture neither enables simulation nor opens a connection.
            using (var fixture = new CommunicationFixture(simulation: false))
            {
                // Opening the USB interface fails inside the Knx.Falcon connector with a
                // ConnectorException.
                var error = Assert.Throws<Knx.Falcon.ConnectorException>(() =>
                    fixture.Communication.DeviceAccess.OpenConnection(new ConnectionInterface { Name = "USB" }, "1.1.5"));
                Assert.Contains("No KNX interface", error.Message);

                fixture.Controller.StartAutomaticMode();
                var read = new OperationRequest(fixture.Property("Counter", "Direct"));
                // With no connection the read comes back as Error instead of throwing.
                Assert.Equal(ExecutionResult.Error, fixture.Controller.ScheduleAndWaitUntilAllExecuted(new IOperationRequest[] { read }, Priority.Normal));
            }
        }

        [Fact]
        public void OnTheBus_AnIndirectReadGivesThePartOfTheAnswerAtByteIndex_UnderMaskMovedToBitZero_ABytesRangeLowByteFirst()
        {
            using (var fixture = new CommunicationFixture(simulation: false))
            {
                // The operation is fetched from the factories and run directly on AnsweringDevice,
                // bypassing the controller and the connection.
                var factories = fixture.Container.Resolve<IOperationFactoryManager>();
                // Every read is answered with these nine bytes. Index 3 is 0xFB, and indexes 4 to
                // 6 are 0x07, 0x01 and 0.
                var device = new AnsweringDevice(new byte[] { 0x50, 1, 0, 0xFB, 0x07, 0x01, 0, 0, 0 });
                object ReadOnTheBus(string byteIndex, string mask)
                {
                    var property = new DeviceInfoProperty { Name = "Status", ObjectId = 5, PropertyId = 201, ChannelsAware = "SingleChannel",
                        PropertiesAccess = "Indirect", Elements = 9, Data = "0x50, 0x01", ByteIndex = byteIndex, Mask = mask };
                    // The factory is chosen by the Indirect access mode of the property.
                    var operation = factories.GetOperation(new OperationRequest(property), property.PropertiesAccessMode, fixture.Extension.DeviceInfo, false, false);
                    // The operation must give exactly one result. Channel 0 and timer rate 0 are
                    // passed straight to Execute.
                    return Assert.Single(operation.Execute(device, 0, 0)).Value;
                }

                // 0xFB is 1111_1011. Mask 0x0C keeps bits 3-2, which are 10, and moving them down
                // to bit 0 gives 2.
                Assert.Equal(2, ReadOnTheBus("3", "0x0C"));
                // Bytes 3 to 6 are FB 07 01 00. Read low byte first, they give 0x000107FB.
                Assert.Equal(0x000107FB, ReadOnTheBus("3-6", null));
                // Each indirect read first writes the property's Data bytes, so the two reads
                // leave two identical writes.
                Assert.Equal(new[] { "write 0x50,0x01", "write 0x50,0x01" }, device.Writes);
            }
        }

        /// <summary>
        /// A device on the bus that answers every property read with the same bytes.
        /// </summary>
        private sealed class AnsweringDevice : IDeviceAccess
        {
            private readonly byte[] _answer;

            public AnsweringDevice(byte[] answer)
            {
                _answer = answer;
            }

            public List<string> Writes { get; } = new List<string>();

            /// <summary>
            /// Property and channel are ignored: every read gives the same answer.
            /// </summary>
            public object ReadPropertyValue(DeviceInfoProperty property, int channel) => _answer;

            public void WriteProperty(DeviceInfoProperty property, int channel, byte[] data)
            {
                lock (Writes)
                    Writes.Add("write " + string.Join(",", data.Select(b => $"0x{b:X2}")));
            }

            public Knx.Falcon.IndividualAddress IndividualAddress => null;
            public OpenConnectionResult OpenConnection(ConnectionConfiguration connectionConfiguration, string address) => null;
            public OpenConnectionResult OpenConnection(IConnectionInterface connectionInterface, string address) => null;
            public void CloseConnection() { }
            public byte[] ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements) => _answer;
            public object ReadPropertyValueFromAllChannels(DeviceInfoProperty property) => _answer;
            /// <summary>
            /// ReadMemory throws NotSupportedException. The other members give null or default
            /// values.
            /// </summary>
            public byte[] ReadMemory(uint startAddress, int count) => throw new System.NotSupportedException();
            public bool GetProgrammingMode() => false;
            public Knx.Falcon.BusConnectionState TestConnection(Knx.Falcon.ConnectorParameters connectorParameters) => default(Knx.Falcon.BusConnectionState);
            public System.Threading.Tasks.Task<System.TimeSpan> MasterResetAsync(IConnectionInterface connectionInterface, string address) =>
                System.Threading.Tasks.Task.FromResult(System.TimeSpan.Zero);
        }

        /// <summary>
        /// Built with null for both base arguments. It records its name in the shared list, or
        /// throws when the list is null.
        /// </summary>
        private class RecordingOperation : Operation
        {
            private readonly string _name;
            private readonly List<string> _order;

            public RecordingOperation(string name, List<string> order)
                : base(null, null)
            {
                _name = name;
                _order = order;
            }

            /// <summary>
            /// Name is what ExecutedFor and the error message match on.
            /// </summary>
            public override string Name => _name;

            public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
            {
                if (_order == null)
                    throw new System.InvalidOperationException("no answer");
                lock (_order)
                    _order.Add(_name);
                return new[] { new OperationResult(DeviceInfoProperty, null, ExecutionResult.Success) };
            }
        }
    }
}
