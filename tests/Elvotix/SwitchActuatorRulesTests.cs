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
    }
}
