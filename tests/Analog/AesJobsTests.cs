/*
 * Tests the AE/S extension against its simulated device and the operation factories it registers.
 * Most tests open a SimulatedAes and subscribe to the controller's or the device's events before
 * scheduling work. What arrives is collected in blocking collections read with a ten-second
 * timeout, so a missing answer fails an assertion instead of hanging the run. The last test builds
 * its own Autofac container, loads the extensions from the test assembly's folder, and checks
 * which operation class the shared factory manager returns for the weather station's properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Autofac;
using lanleLor.Aes;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.Wzs;
using Tests.Communication;
using Tests.Extensibility;
using Xunit;

namespace Tests.Analog
{
    public class AesJobsTests
    {
        /// <summary>
        /// This bounds each single wait, not a whole test: Take can wait this long once for every
        /// expected item.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Names and results of the operations the controller executes from now on.
        /// </summary>
        private static BlockingCollection<string> RecordExecuted(SimulatedAes aes)
        {
            var executed = new BlockingCollection<string>();
            // Each entry reads Name:Result, for example SetAnalogInputValue.2:Success. Operations
            // executed before this subscription are not recorded. The handler stays attached for
            // the life of the simulated AE/S.
            aes.Controller.OperationExecuted += (sender, e) => executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            return executed;
        }

        private static List<string> Take(BlockingCollection<string> executed, int count)
        {
            var taken = new List<string>();
            // This stops early when an item does not arrive within Wait, so the list can be
            // shorter than count. Comparing it with the expected array then fails and shows the
            // names that did arrive.
            while (taken.Count < count && executed.TryTake(out var name, Wait))
                taken.Add(name);
            return taken;
        }

        [Fact]
        public void ConnectingToTheSimulatedAes_ReadsOneConfigurationPerInput_AndTheGeneralData()
        {
            using (var aes = new SimulatedAes())
            {
                Assert.IsType<AesExtension>(aes.Extension);
                Assert.Equal(ExecutionResult.Success, aes.AfterConnectResult);

                // The simulated device is expected to carry four inputs: three in use with
                // different signal types, and a fourth that is unused and marked No.
                var inputs = aes.Device.AnalogInputChannelConfigurations;
                Assert.Equal(new[] { SignalType.Voltage10V, SignalType.PlatinumResistanceThermometerPt100, SignalType.FloatingPointInterrogation, SignalType.Unused },
                    inputs.Select(input => input.SignalType).ToArray());
                Assert.Equal(new[] { AnalogNoYes.Yes, AnalogNoYes.Yes, AnalogNoYes.Yes, AnalogNoYes.No }, inputs.Select(input => input.ChannelInUse).ToArray());
                Assert.Equal(AnalogInstanceUse.InUse, inputs[1].ThresholdConfigurations[1].ThresholdInUse);
                Assert.Equal(AnalogFunctiontype.Arithmetic, aes.Device.CalculationConfigurations.First().FunctionType);

                RdDevData general = null;
                var read = new ManualResetEventSlim();
                // The handler is subscribed before the refresh is scheduled, so the answer cannot
                // arrive unobserved. It stores the data before setting the flag, so general is
                // assigned once Wait returns true.
                aes.Device.DeviceDataRead += (sender, data) => { general = data; read.Set(); };
                aes.Device.ScheduleGeneralDataRefresh();
                // On timeout this assertion fails before general, still null, is dereferenced.
                Assert.True(read.Wait(Wait));
                Assert.Equal(AnalogProgress.Done, general.INLCorrectionInProgress);
            }
        }

        [Fact]
        public void ForcedInputValue_IsWrittenAndClearedOnTheDevice()
        {
            using (var aes = new SimulatedAes())
            {
                var executed = RecordExecuted(aes);

                // Set and reset are expected to run in the order they were scheduled. Each runs
                // under an operation name that carries the input index 2.
                aes.Device.SetAnalogInputValue(2, 12.5);
                aes.Device.ResetAnalogInputValue(2);

                Assert.Equal(new[] { "SetAnalogInputValue.2:Success", "ResetAnalogInputValue.2:Success" }, Take(executed, 2));
            }
        }

        [Fact]
        public void LowerAndUpperThresholdValues_AreWrittenToTheDevice()
        {
            using (var aes = new SimulatedAes())
            {
                var executed = RecordExecuted(aes);

                // The arguments are channel 0, threshold 1, the position, the value and its data
                // type. The expected operation names carry channel, threshold and position, so the
                // lower and upper writes are told apart.
                aes.Device.SetThresholdValue(0, 1, ThresholdPosition.Lower, 15, AnalogObjectDataType.BIT32_FLOAT);
                aes.Device.SetThresholdValue(0, 1, ThresholdPosition.Upper, 85, AnalogObjectDataType.BIT32_FLOAT);

                Assert.Equal(new[] { "SetThreshold.0.1.Lower:Success", "SetThreshold.0.1.Upper:Success" }, Take(executed, 2));
            }
        }

        [Fact]
        public void CyclicRefresh_DecodesChannelThresholdAndCalculationData()
        {
            using (var aes = new SimulatedAes())
            {
                var channels = new BlockingCollection<ChannelData>();
                var thresholds = new BlockingCollection<ThresholdData>();
                var calculations = new BlockingCollection<CalculationData>();
                aes.Device.ChannelDataUpdatedEvent += (sender, e) => channels.Add(e.Data);
                aes.Device.ThresholdDataUpdatedEvent += (sender, e) => thresholds.Add(e.Data);
                aes.Device.CalculationDataEvent += (sender, e) => calculations.Add(e.Data);

                // A single refresh of input 1 is expected to raise one channel update and one
                // update for each of that input's two thresholds.
                aes.Device.ScheduleAnalogInputDataRefresh(1);
                Assert.True(channels.TryTake(out var channel, Wait));
                Assert.Equal(1, channel.Channel);
                Assert.Equal(21.5f, aes.Device.ConversionService.ConvertBytesToValue(channel.ObjectValue, AnalogObjectDataType.BIT32_FLOAT));
                Assert.True(thresholds.TryTake(out var first, Wait));
                Assert.True(thresholds.TryTake(out var second, Wait));
                // The two threshold updates may come in either order. The numbers are therefore
                // sorted before comparing, and the upper value is taken from whichever update is
                // threshold 0.
                Assert.Equal(new[] { 0, 1 }, new[] { first.ThresholdNumber, second.ThresholdNumber }.OrderBy(n => n));
                Assert.Equal(80f, aes.Device.ConversionService.ConvertBytesToValue(first.ThresholdNumber == 0 ? first.UpperTresholdValue : second.UpperTresholdValue, AnalogObjectDataType.BIT32_FLOAT));

                aes.Device.ScheduleCalculatorsDataRefresh();
                // Four calculation instances are expected. A timed-out take yields null, which
                // DoesNotContain then reports. Single fails if an instance number appears twice or
                // not at all.
                var results = Enumerable.Range(0, 4).Select(i => calculations.TryTake(out var data, Wait) ? data : null).ToList();
                Assert.DoesNotContain(null, results);
                var arithmetic = results.Single(data => data.CalculationInstance == 0);
                Assert.Equal(55f, aes.Device.ConversionService.ConvertBytesToValue(arithmetic.AirthmeticResult, AnalogObjectDataType.BIT32_FLOAT));
                Assert.True(results.Single(data => data.CalculationInstance == 1).CompareResult);
            }
        }

        [Fact]
        public void OnTheBus_TheWeatherStationsDescribedAnalogAccessModes_GetTheAnalogDeviceOperationsFromTheProgramsFactories()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            var container = builder.Build();
            // CodeBase is a file URI. The folder of its local path is given to the extensions
            // manager as the program folder.
            var programFolder = Path.GetDirectoryName(new Uri(typeof(AesJobsTests).Assembly.CodeBase).LocalPath);
            var extensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            extensionsManager.LoadExtensions();
            var extension = extensionsManager.SetMatchingExtension(WzsExtension.DeviceType);

            // The context wraps the same container, so the extension and the factory manager
            // resolved below share one set of registrations.
            extension.Initialize(new lanleLorContext(container), "1.0");

            var factories = container.Resolve<IOperationFactoryManager>();
            // Each request uses the property's own access mode and the extension's device info, as
            // an operation on the bus would.
            IOperation OperationOnTheBus(DeviceInfoProperty property) =>
                factories.GetOperation(new OperationRequest(property), property.PropertiesAccessMode, extension.DeviceInfo, false, false);
            // Single also fails if RdDevData is missing or listed twice. For the configuration
            // case, any property with the SetConfReadId access mode serves, so First is used.
            Assert.IsType<SetReadDataIdBasedOperation>(OperationOnTheBus(extension.DeviceInfo.Properties.Single(p => p.Name == "RdDevData")));
            Assert.IsType<SetConfReadIdBasedOperation>(OperationOnTheBus(extension.DeviceInfo.Properties.First(p => p.PropertiesAccessMode is SetConfReadIdAccessMode)));
        }
    }
}
