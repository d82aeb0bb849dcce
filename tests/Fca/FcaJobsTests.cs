/*
 * Drives each FCA variant end to end through SimulatedFca: the matching extension, the initial
 * read after connecting, output, valve and fan commands, and cyclic refreshes. Commands and
 * refreshes run in the communication controller's automatic mode, so tests observe them through
 * events gathered into blocking collections and waited on with a timeout. Command tests check the
 * bytes the simulated device last received under a property name, one awaited operation at a time.
 * Every test disposes its SimulatedFca, which stops the controller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using lanleLor.Fca;
using lanleLor.Fca.Communication;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Fca.Model.Configuration;
using Xunit;

namespace Tests.Fca
{
    public class FcaJobsTests
    {
        /// <summary>
        /// Upper bound for each wait on an event; if an event is missing, the take times out and
        /// the assertion fails instead of hanging the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Names and results of the operations the controller executes from now on.
        /// </summary>
        private static BlockingCollection<string> RecordExecuted(SimulatedFca fca)
        {
            // A BlockingCollection lets the test thread wait on entries added from the event
            // handler; each entry joins name and result with a colon, for example
            // LockOutput.1:Success.
            var executed = new BlockingCollection<string>();
            fca.Controller.OperationExecuted += (sender, e) => executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            return executed;
        }

        private static List<string> Take(BlockingCollection<string> executed, int count)
        {
            var taken = new List<string>();
            // Stops at count entries or at the first take that times out, so a missing operation
            // yields a shorter list and the caller's assertion fails.
            while (taken.Count < count && executed.TryTake(out var name, Wait))
                taken.Add(name);
            return taken;
        }

        [Fact]
        public void EachFcaDeviceType_IsServedByOneExtension_WithItsOwnDevice()
        {
            // Maps each device type to its expected extension and device classes. Each variant
            // gets a fresh simulated FCA, and exactly one loaded extension must claim its type.
            var variants = new Dictionary<ushort, Tuple<Type, Type>>
            {
                { 41119, Tuple.Create(typeof(Fca1112Extension), typeof(Fca1112Device)) },
                { 41120, Tuple.Create(typeof(Fca1122Extension), typeof(Fca1122Device)) },
                { 41121, Tuple.Create(typeof(Fca1212Extension), typeof(Fca1212Device)) },
                { 41122, Tuple.Create(typeof(Fca1222Extension), typeof(Fca1222Device)) },
            };
            foreach (var variant in variants)
            {
                using (var fca = new SimulatedFca(variant.Key))
                {
                    Assert.Single(fca.ExtensionsManager.LoadedExtensions, extension => extension.DeviceInfo.DeviceType == variant.Key);
                    Assert.IsType(variant.Value.Item1, fca.Extension);
                    Assert.IsType(variant.Value.Item2, fca.Device);
                    Assert.Equal(variant.Key, fca.Device.DeviceType);
                    Assert.Equal(new Version(1, 2), fca.Device.ApplicationVersion);
                    Assert.Equal(ExecutionResult.Success, fca.ReadInitially());
                }
            }
        }

        [Fact]
        public void ConnectingToTheSimulatedFca_ReadsWhatTheValveOutputFanAndInputTabsAreBuiltFrom()
        {
            using (var fca = new SimulatedFca(Fca1112Extension.DeviceType))
            {
                Assert.Equal(ExecutionResult.Success, fca.ReadInitially());

                // These are the valve channel types the 41119 simulation provides; the descriptor
                // reports no 0–10 V valve channel for this type.
                Assert.Equal(new[] { ValveDeviceType.ValvePulseWidthModulation, ValveDeviceType.ValvePulseWidthModulation, ValveDeviceType.Valve3PointOpenMaster, ValveDeviceType.Valve3PointCloseSave },
                    fca.Device.ValveChannelConfigurations.Select(valve => valve.ChannelType).ToArray());
                Assert.False(fca.Device.DeviceDescriptor.Has010VValveChannel(fca.Device));

                Assert.Equal(new[] { FanOrOutputChannelDefinition.Fan, FanOrOutputChannelDefinition.Actuator, FanOrOutputChannelDefinition.Actuator, FanOrOutputChannelDefinition.Actuator },
                    fca.Device.OutputChannelConfigurations.Select(output => output.ChannelDefinition).ToArray());
                Assert.Equal(new[] { 0, 1, 2, 3 }, fca.Device.OutputChannelConfigurations.Select(output => (int)output.ChannelNumber).ToArray());
                // The first output is the fan and has channel number 0, which here indexes the fan
                // configurations. ElementAt(0) therefore picks fan 0, a multi-level fan with three
                // speeds.
                var fan = fca.Device.FanChannelConfigurations.ElementAt(fca.Device.OutputChannelConfigurations.First().ChannelNumber);
                Assert.Equal((0, FanType.MultiLevel, 3), (fan.ChannelNumber, fan.FanType, fan.MaxSpeed));

                var inputs = fca.Device.FcaBinaryInputsReadCfgOverview.BinaryInputChannelConfigOverviews;
                // The third input is not in use as a binary input, so only the first two have
                // their application type checked; the third analog input carries the temperature
                // signal, with its second threshold in use.
                Assert.Equal(new[] { true, true, false }, inputs.Select(input => input.ChannelInUseAsBinaryInput).ToArray());
                Assert.Equal(new[] { FcaBinaryInputApplicationType.Switchsensor, FcaBinaryInputApplicationType.Dimsensor },
                    inputs.Take(2).Select(input => input.ApplicationType).ToArray());
                Assert.True(fca.Device.BinaryInputChannelConfigurations.First().ComObjSwitch1Unlocked);
                var temperature = fca.Device.AnalogInputChannelConfigurations.ElementAt(2);
                Assert.Equal(SignalType.B3_DSGVA9_21, temperature.SignalType);
                Assert.Equal(AnalogInstanceUse.InUse, temperature.ThresholdConfigurations[1].ThresholdInUse);
            }

            // The 41120 simulation has a 0–10 V valve, an unused valve channel, and a
            // forced-operation input whose Value2 holds 100 in its first byte.
            using (var fca = new SimulatedFca(41120))
            {
                Assert.Equal(ExecutionResult.Success, fca.ReadInitially());
                Assert.Equal(new[] { ValveDeviceType.Valve010V, ValveDeviceType.None, ValveDeviceType.ValvePulseWidthModulation, ValveDeviceType.ValvePulseWidthModulation },
                    fca.Device.ValveChannelConfigurations.Select(valve => valve.ChannelType).ToArray());
                Assert.Equal(new[] { FcaBinaryInputApplicationType.Shuttingsensor, FcaBinaryInputApplicationType.ValueForcedOperation },
                    fca.Device.FcaBinaryInputsReadCfgOverview.BinaryInputChannelConfigOverviews.Take(2).Select(input => input.ApplicationType).ToArray());
                var forced = fca.Device.BinaryInputChannelConfigurations.ElementAt(1);
                Assert.Equal(new byte[] { 100, 0, 0, 0 }, forced.Value2);
            }
        }

        [Fact]
        public void OutputCommands_LockReleaseToggleOpenAndClose_AreWrittenToTheOutputObject()
        {
            using (var fca = new SimulatedFca(Fca1112Extension.DeviceType))
            {
                fca.ReadInitially();
                // Recording starts after the initial read, so only the command operations below
                // are collected.
                var executed = RecordExecuted(fca);

                // Written returns the last bytes the simulated device received for the property,
                // so each check follows the wait for its own operation. The first byte is the
                // output channel. Lock and release share a second byte of 2 and differ only in the
                // last byte, 1 or 0. Toggle, open and close share 1, with last bytes 2, 0 and 1.
                fca.Device.LockOutput(1);
                Assert.Equal(new[] { "LockOutput.1:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 1, 2, 1 }, fca.Written("Obj6.Prop200"));
                fca.Device.ReleaseOutput(1);
                Assert.Equal(new[] { "ReleaseOutput.1:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 1, 2, 0 }, fca.Written("Obj6.Prop200"));
                fca.Device.ToggleContact(2);
                Assert.Equal(new[] { "ToggleOutput.2:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 2, 1, 2 }, fca.Written("Obj6.Prop200"));
                fca.Device.OpenContact(3);
                Assert.Equal(new[] { "OpenOutput.3:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 3, 1, 0 }, fca.Written("Obj6.Prop200"));
                fca.Device.CloseContact(3);
                Assert.Equal(new[] { "CloseOutput.3:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 3, 1, 1 }, fca.Written("Obj6.Prop200"));
            }
        }

        /// <summary>
        /// 0x0C33 is 21.5 as a KNX two-byte float (exponent 1, mantissa 1075).
        /// </summary>
        [Fact]
        public void ForcedOperationValue_OfTypeTwoByteFloat_IsDecodedAsAKnxFloat()
        {
            using (var fca = new SimulatedFca(41120))
            {
                // The decoder comes from the extension's lifetime scope, so this checks what the
                // FCA module registers. The value bytes put the low byte 0x33 first and zero-pad
                // the four-byte field.
                var decoder = ((ExtensionBase)fca.Extension).LifetimeScope.Resolve<IBinaryInputValueTypeDecoder>();
                Assert.Equal(21.5f, decoder.Decode(new byte[] { 0x33, 0x0C, 0, 0 }, BinaryInputValueType.TwoByteFloat));
            }
        }

        [Fact]
        public void ValveValue_IsSetAndReset_OnTheValveObject()
        {
            using (var fca = new SimulatedFca(Fca1112Extension.DeviceType))
            {
                fca.ReadInitially();
                var executed = RecordExecuted(fca);

                // Both writes start with the same two bytes and then channel 2. Setting adds 2 and
                // the value 128; resetting puts 0 there and drops the value, so it is one byte
                // shorter.
                fca.Device.SetValveValue(2, 128);
                Assert.Equal(new[] { "SetValveValue.2:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 0x32, 0x0B, 2, 2, 128 }, fca.Written("Obj10.Prop202"));
                fca.Device.ResetValveValue(2);
                Assert.Equal(new[] { "ResetValveValue.2:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 0x32, 0x0B, 2, 0 }, fca.Written("Obj10.Prop202"));
            }
        }

        [Fact]
        public void FanSpeed_IsSwitchedOnLocked_AndTheFanReleased()
        {
            using (var fca = new SimulatedFca(Fca1112Extension.DeviceType))
            {
                fca.ReadInitially();
                var executed = RecordExecuted(fca);

                // Fan 0 at speed 2 is written as 0, 1, 2, and release reuses the fan number with
                // 2, 0. The expected operation names differ in form: Fan0 comes after the speed,
                // and Release0 comes before Fan.
                fca.Device.SwitchOnSpeed(0, 2);
                Assert.Equal(new[] { "SwitchToSpeed2.Fan0:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 0, 1, 2 }, fca.Written("Obj7.Prop200"));
                fca.Device.ReleaseFan(0);
                Assert.Equal(new[] { "Release0.Fan:Success" }, Take(executed, 1));
                Assert.Equal(new byte[] { 0, 2, 0 }, fca.Written("Obj7.Prop200"));
            }
        }

        [Fact]
        public void CyclicRefresh_OfEachTab_DecodesItsData_Repeatedly()
        {
            using (var fca = new SimulatedFca(Fca1112Extension.DeviceType))
            {
                fca.ReadInitially();
                // Handlers are attached before any refresh is scheduled, so no delivery arrives
                // before they exist.
                var valves = new BlockingCollection<FcaValveData>();
                var priorities = new BlockingCollection<ChannelPriorities>();
                var outputs = new BlockingCollection<FcaOutputData>();
                var fans = new BlockingCollection<FcaFanData>();
                var binaryInputs = new BlockingCollection<FcaBinaryInputData>();
                var analogInputs = new BlockingCollection<ChannelData>();
                fca.Device.ValveChannelDataUpdatedEvent += (sender, e) => valves.Add(e.Data);
                fca.Device.ChannelPrioritiesUpdatedEvent += (sender, e) => priorities.Add(e.Data);
                fca.Device.OutputChannelDataUpdatedEvent += (sender, e) => outputs.Add(e.Data);
                fca.Device.FanDataEvent += (sender, e) => fans.Add(e.Data);
                fca.Device.BinaryInputChannelDataUpdatedEvent += (sender, e) => binaryInputs.Add(e.Data);
                fca.Device.ChannelDataUpdatedEvent += (sender, e) => analogInputs.Add(e.Data);

                fca.Device.ScheduleValveDataRefresh(0);
                // Two takes per refresh show the data arriving again on the controller's cycle,
                // with RefreshRate 200 set by SimulatedFca; the value from the second take is the
                // one checked.
                Assert.True(valves.TryTake(out var valve, Wait) && valves.TryTake(out valve, Wait));
                Assert.Equal((0, 128, true), (valve.Channel, valve.ControlValue, valve.IsReponseCodeOk));
                // A valve refresh also reports the channel priorities, which are read here once.
                Assert.True(priorities.TryTake(out var priority, Wait));
                Assert.Equal((true, false), (priority.Priority1, priority.Priority2));

                fca.Device.ScheduleOutputDataRefresh(1);
                Assert.True(outputs.TryTake(out var output, Wait) && outputs.TryTake(out output, Wait));
                Assert.Equal((1, true, Position.Open), (output.ChannelNumber, output.OutputIsLocked, output.Position));

                fca.Device.ScheduleFanDataRefresh(0);
                Assert.True(fans.TryTake(out var fan, Wait) && fans.TryTake(out fan, Wait));
                Assert.Equal((0, 2, false), (fan.FanNumber, fan.CurrentSpeed, fan.FanLocked));

                fca.Device.ScheduleBinaryInputDataRefresh(1);
                Assert.True(binaryInputs.TryTake(out var binaryInput, Wait) && binaryInputs.TryTake(out binaryInput, Wait));
                Assert.Equal((1, FcaBinaryInputState.Close), (binaryInput.Channel, binaryInput.StateOfChannel));

                fca.Device.ScheduleAnalogInputDataRefresh(2);
                // The analog value is the first two bytes of the object value read as a 16-bit
                // float, here 21.0.
                Assert.True(analogInputs.TryTake(out var analogInput, Wait));
                Assert.Equal(21.0f, fca.Device.ConversionService.ConvertBytesToValue(analogInput.ObjectValue.Take(2).ToArray(), AnalogObjectDataType.BIT16_FLOAT));
            }
        }
    }
}
