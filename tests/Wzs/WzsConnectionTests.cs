/*
 * Disconnecting the weather station as the connection view's Disconnect does (the connection
 * controller closes the connection) while one of its cyclic reads runs.
 */
using System;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Operations;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Wzs
{
    public class WzsConnectionTests
    {
        /// <summary>
        /// In simulation the channel data reads are plain direct reads, which end a failed read
        /// without throwing; so the cyclic read here is the one the program's factories choose for
        /// it on the bus (036's set-id-then-read operation, from the extension's module), which
        /// throws on a failed read's missing value.
        /// </summary>
        [Fact]
        public void DisconnectingWhileAReadRuns_ReportsNoError()
        {
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                var property = wzs.Extension.DeviceInfo.Properties.Single(p => p.Name == "SetReadIdAndReadChannelData_1");
                var read = wzs.Scope.Resolve<IOperationFactoryManager>().GetOperation(new OperationRequest(property), property.PropertiesAccessMode, null, false, false);
                var ran = new ManualResetEventSlim();
                var executing = new ManualResetEventSlim();
                var closed = new ManualResetEventSlim();
                var endedAfterClosing = new ManualResetEventSlim();
                wzs.Controller.OperationExecuted += (sender, e) => { if (e.Operation == read) (closed.IsSet ? endedAfterClosing : ran).Set(); };
                wzs.Controller.Clear(false);
                wzs.Controller.Schedule(read, Priority.Normal, ExecutionMode.Cyclical);
                Assert.True(ran.Wait(TimeSpan.FromSeconds(10)));
                // From now on only that read runs: it goes on once the connection is closed.
                wzs.Program.Container.Resolve<IEventAggregator>().GetEvent<ExecutingPropertyEvent>().Subscribe(name =>
                {
                    executing.Set();
                    closed.Wait();
                }, ThreadOption.PublisherThread, true);

                Assert.True(executing.Wait(TimeSpan.FromSeconds(10)));
                wzs.Program.ConnectionController.CloseConnection();
                closed.Set();

                Assert.True(endedAfterClosing.Wait(TimeSpan.FromSeconds(10)));
                Assert.DoesNotContain(wzs.Program.ErrorManager.ApplicationErrors, error => error.Source == ApplicationErrorSource.Comms);
            }
        }
    }
}
