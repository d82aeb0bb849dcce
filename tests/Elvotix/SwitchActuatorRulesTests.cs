/*
 * The rules the switch actuator jobs rest on: splitting a many-channel request into frames,
 * decoding a many-channel answer into values per channel, and evaluating a description's
 * dependency (postfix operands and operators) that enables a parameter or input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators;
using Autofac;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Utils;
using Xunit;

namespace Tests.Elvotix
{
    public class SwitchActuatorRulesTests
    {
        private static List<byte> ChannelsAndIndexes(int channels, byte index, byte valueLength)
        {
            var payload = Enumerable.Range(28, channels).SelectMany(channel => new[] { (byte)(channel >> 8), (byte)channel, index }).ToList();
            payload.Add((byte)(2 + channels * valueLength));
            return payload;
        }

        [Fact]
        public void AManyChannelRequest_IsSplitIntoFrames_WhoseAnswersFitAFrame_AndKeepEveryChannel()
        {
            var parts = RequestUtils.SplitChannelAndIndexesPayload(ChannelsAndIndexes(12, 11, 4), 4, 15);

            Assert.True(parts.Count > 1);
            Assert.All(parts, part => Assert.True(part.Last() <= 15 && part.Length - 1 + 4 <= 15));
            Assert.All(parts, part => Assert.Equal(2 + (part.Length - 1) / 3 * 4, part.Last()));
            Assert.Equal(Enumerable.Range(28, 12), parts.SelectMany(part => part.Take(part.Length - 1)).Where((b, i) => i % 3 == 1).Select(b => (int)b));
        }

        [Fact]
        public void AManyChannelAnswer_GivesEachChannelItsValue_InTheRequestsOrder()
        {
            var request = ChannelsAndIndexes(2, 45, 2);
            var answer = new byte[] { 3, 4, 0, 0, 0x01, 0x02, 0x03, 0xFC };

            var words = new CommunicationEvent<ushort>(answer, request).ChannelsValues;
            var bytes = new CommunicationEvent<byte>(new byte[] { 3, 2, 0, 0, 7, 9 }, request).ChannelsValues;

            Assert.Equal(new[] { (28, 0x0102), (29, 0x03FC) }, words.Select(v => ((int)v.ChannelIndex, (int)v.Value)));
            Assert.Equal(new[] { (28, 7), (29, 9) }, bytes.Select(v => ((int)v.ChannelIndex, (int)v.Value)));
        }

        [Fact]
        public void ADependency_IsMetOnlyWhenEveryConditionHolds_AndMustEndInABoolean()
        {
            Operand Unsigned(ulong value) => new Operand(OperandType.OperandChannelParameterValueUnsigned, value);
            DependencyInfo Dependency(params IDependencyObject[] objects) => new DependencyInfo { DependencyObjects = objects.ToList() };
            var evaluator = new DependencyEvaluator();

            // (parameter 3 == 1) AND (parameter 5 == 0), written in postfix as the description holds it.
            Assert.True(evaluator.Evaluate(Dependency(Unsigned(1), Unsigned(1), new OperatorEqual(), Unsigned(0), Unsigned(0), new OperatorEqual(), new OperatorAnd())));
            Assert.False(evaluator.Evaluate(Dependency(Unsigned(1), Unsigned(1), new OperatorEqual(), Unsigned(2), Unsigned(0), new OperatorEqual(), new OperatorAnd())));
            Assert.Throws<ArgumentException>(() => evaluator.Evaluate(Dependency(Unsigned(1))));
        }
    

        /// <summary>
        /// Equal and not-equal also compare the results of two conditions.
        /// </summary>
        [Fact]
        public void ADependencyComparingTwoConditions_IsMetWhenTheyAgreeOrDifferAsAsked()
        {
            Operand Unsigned(ulong value) => new Operand(OperandType.OperandChannelParameterValueUnsigned, value);
            var evaluator = new DependencyEvaluator();

            // (1 == 1) == (2 == 2) and (1 == 1) != (2 == 0), in postfix.
            Assert.True(evaluator.Evaluate(new DependencyInfo { DependencyObjects = new List<IDependencyObject> { Unsigned(1), Unsigned(1), new OperatorEqual(), Unsigned(2), Unsigned(2), new OperatorEqual(), new OperatorEqual() } }));
            Assert.True(evaluator.Evaluate(new DependencyInfo { DependencyObjects = new List<IDependencyObject> { Unsigned(1), Unsigned(1), new OperatorEqual(), Unsigned(2), Unsigned(0), new OperatorEqual(), new OperatorNotEqual() } }));
        }

        /// <summary>
        /// The description each range reads ({range}{outputs}.xml with the common functions and
        /// parameters files): its own functions, parameters named by the parameters file, and no
        /// description (the pipeline stops) for a device the tool ships no definition of.
        /// </summary>
        [Fact]
        public void TheDescriptionOfEachRange_HoldsItsFunctionsAndNamedParameters_AndAMissingOneStopsThePipeline()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Extension.Elvotix.Extensions.Sahs.Sahs81071Extension)))
            {
                var provider = fixture.Scope.Resolve<IDeviceDescriptionProvider>();
                string[] Functions(string range, byte outputs) => provider.GetDeviceDescription(range, outputs, new Version("1.0"), DescriptionSource.ProvidedWithTool,
                    "Extension.Sahs.Description.Xml.Files", "Extension.Sahs.Description.Xml.Files.DeviceDefinitions", typeof(IDeviceDescriptionProvider).Assembly)
                    .Functions.Select(function => function.Id).ToArray();

                Assert.Contains("0xE001", Functions("S", 4));
                Assert.DoesNotContain("0xE005", Functions("S", 4));
                Assert.Contains("0xE017", Functions("P", 4));
                Assert.Contains("0xE019", Functions("P", 4));
                Assert.Contains("0xE005", Functions("H", 8));
                var switching = provider.DeviceDescription.Functions.Single(function => function.Id == "0xE001");
                Assert.Equal("FID_SAHSWITCH_CHANNEL", switching.FunctionInfo.Handle);
                Assert.Equal("PID_SAHSWITCH_CHANNEL_ENABLE_CENTRAL_SWITCHING", switching.Parameters.All().Single(parameter => parameter.Index == "0x0B").ParameterInfo.Handle);

                Assert.Throws<ApplicationException>(() => Functions("H", 3));
            }
        }
    

        /// <summary>
        /// The 2-byte exponent form of a logic threshold (11-bit mantissa, 4-bit exponent) and its
        /// reading back, as the energy history is read: small values stay, large ones keep their
        /// magnitude with the low bits lost.
        /// </summary>
        [Fact]
        public void AThresholdsExponentForm_ReadsBackToItsValue()
        {
            Assert.Equal(0x07FF, ExponentValueUtils.CalculateUShortExponentValue(0x07FF));
            Assert.Equal(3000, ExponentValueUtils.ConvertFloat16ToInt(0x0DDC));
            Assert.Equal(100000 & ~0x3F, ExponentValueUtils.ConvertFloat16ToInt(ExponentValueUtils.CalculateUShortExponentValue(100000)));
        }

        /// <summary>
        /// A negative value of the exponent form (sign bit set, two's complement mantissa) reads back negative.
        /// </summary>
        [Fact]
        public void ANegativeExponentForm_ReadsBackNegative()
        {
            Assert.Equal(-1, ExponentValueUtils.ConvertFloat16ToInt(0x87FF));
            Assert.Equal(-4096, ExponentValueUtils.ConvertFloat16ToInt(0x8800));
        }
    

        /// <summary>
        /// A command checks its input's dependency first: the referenced channel parameter is read
        /// from the device and the condition evaluated; a command whose input the ETS settings
        /// disable is not sent (the screen then tells "not enabled in ETS").
        /// </summary>
        [Fact]
        public void ACommandWhoseInputTheParametersDisable_IsNotSent_AndOneTheyEnableIs()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Extension.Elvotix.Extensions.Sas.Sas4622Extension)))
            {
                fixture.ConnectAndReadParameters();
                var channel = fixture.Device.GetSwitchShutterChannelIndex(0);
                var switching = fixture.Device.DeviceDescriptionProvider.DeviceDescription.Functions.Single(function => function.Id == "0xE001");
                var blinkingActive = new Operand(OperandType.OperandChannelParameterValueUnsigned, null) { NodeName = "operandChannelParameterValueUnsigned", Index = "0x05" };
                var required = new Operand(OperandType.OperandChannelParameterValueUnsigned, 1UL);
                switching.Dependencies.Add(new Dependency { Index = "0x01", DependencyInfo = new DependencyInfo { DependencyObjects = { blinkingActive, required, new OperatorEqual() } } });
                switching.Inputs.Single(input => input.PairingInfo.Handle == "AL_SAHSWITCH_CHANNEL_BLINKING").DependencyIndex = "0x01";
                var service = fixture.ParameterServices.GetService<Extension.Elvotix.Communication.Services.Interfaces.ISwitchingService>();

                // The simulated device's parameter 5 ("blinking active") reads 0.
                Assert.False(service.ToggleBlinking(channel, true));
                required.Value = 0UL;
                Assert.True(service.ToggleBlinking(channel, false));

                fixture.WaitForFrame(0xDA, 0x86, channel, 0x01, 1, 0);
                lock (fixture.Frames)
                {
                    Assert.Contains(fixture.Frames, frame => frame.Item1 == 0xD1 && frame.Item2.Skip(1).SequenceEqual(new byte[] { 1, 4, 0, (byte)channel, 0x05, 4 }));
                    Assert.DoesNotContain(fixture.Frames, frame => frame.Item1 == 0xDA && frame.Item2.Skip(5).SequenceEqual(new byte[] { 0x01, 1, 1 }));
                }
            }
        }
    }
}
