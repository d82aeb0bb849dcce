/*
 * Checks the FCA frame decoders and device descriptors on hand-built bytes, with no device or
 * controller involved. It covers configuration frames for valve, output and fan channels, the
 * binary input overview, the state frames, and which valve kinds each device type has. Bytes a
 * test leaves unset stay zero.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.Fca.Communication;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Fca.Model.Configuration;
using Xunit;

namespace Tests.Fca
{
    public class FcaRulesTests
    {
        [Fact]
        public void ValveConfiguration_IsDecodedFromItsFrame()
        {
            // A 53-byte valve configuration frame, zero except for the bytes under test; byte 1
            // takes the channel type as its enum value.
            var frame = new byte[53];
            frame[0] = 0x03;
            frame[1] = (byte)ValveDeviceType.Valve3PointCloseSave;
            frame[8] = 0x02;
            frame[9] = 0x06;
            frame[13] = 0x03;
            frame[23] = 0x02;
            // BitConverter writes each 16-bit time in host order, which is low byte first on
            // little-endian machines: 300 at offset 24 and 45 at offset 28. The decoder must read
            // these back as the cycle time and the reversing delay.
            BitConverter.GetBytes((ushort)300).CopyTo(frame, 24);
            BitConverter.GetBytes((ushort)45).CopyTo(frame, 28);
            frame[47] = 0x60;
            frame[48] = 0x02;
            frame[49] = 2;

            var valve = new FcaValveDeviceChannelConfiguration(frame);

            Assert.Equal((3, ValveDeviceType.Valve3PointCloseSave, (ushort)300, (ushort)45), (valve.ChannelNumber, valve.ChannelType, valve.CyclicTimeOpenClose, valve.ReversingTimeDelay));
            Assert.Equal((AnalogNoYes.Yes, AnalogNoYes.Yes), (valve.AutoCalibrationActive, valve.SecurityFeatureUnlocked));
            Assert.Equal((TypeOfPriority.ForcedValue, AnalogNoYes.Yes), (valve.TypeOfPriority1, valve.ComObjValueForPriority1));
            Assert.Equal((TypeOfPriority.ValveIsPutIntoDefinedCondition, AnalogNoYes.No), (valve.TypeOfPriority2, valve.ComObjValueForPriority2));
            Assert.Equal((ControlType.OpenClose, ControlValueUsedAs.Bit, HeatingOrCooling.CoolingValve, (byte)2), (valve.ControlType, valve.ControlValueUsedAs, valve.HeatingOrCooling, valve.ValvePartner));
        }

        [Fact]
        public void OutputAndFanConfigurations_AreNumberedByTheirChannel()
        {
            // A ten-byte output frame and, below, a 28-byte fan frame, each zero where the test
            // does not care.
            var output = new OutputChannelConfiguration(new byte[] { 2, 1, 0x02, 0, 0, 0x01, 0, 0, 0, 0 });
            Assert.Equal((2, FanOrOutputChannelDefinition.Actuator, ReactionOfOutput.NormallyOpened, true), (output.ChannelNumber, output.ChannelDefinition, output.ReactionOfOutput, output.TimeFunctionIsActive));

            var fanFrame = new byte[28];
            fanFrame[0] = 1;
            fanFrame[2] = 0x03;
            fanFrame[3] = 0x10;
            fanFrame[27] = 0x20;
            var fan = new FanChannelConfiguration(fanFrame);
            Assert.Equal((1, FanType.MultiLevel, FanOperationMode.Step, 2), (fan.ChannelNumber, fan.FanType, fan.OperationMode, fan.MaxSpeed));
            Assert.Equal((AnalogNoYes.No, AnalogNoYes.Yes), (fan.AutomaticOperation, fan.DirectOperation));
        }

        [Fact]
        public void BinaryInputOverview_TellsBinaryFromAnalogInputs_AndTheApplication()
        {
            // Byte 0 gives the channel count, 3, and each following byte describes one channel in
            // order, numbered from 0. The zero byte makes channel 1 neither a binary input nor any
            // application.
            var overview = new FcaBinaryInputsReadCfgOverview(new byte[] { 0x03, 0x09, 0x00, 0x05 });

            Assert.Equal(3, overview.NumberOfChannelInstances);
            Assert.Equal(new[] { true, false, true }, overview.BinaryInputChannelConfigOverviews.Select(input => input.ChannelInUseAsBinaryInput).ToArray());
            Assert.Equal(new[] { FcaBinaryInputApplicationType.ValueForcedOperation, FcaBinaryInputApplicationType.None, FcaBinaryInputApplicationType.Dimsensor },
                overview.BinaryInputChannelConfigOverviews.Select(input => input.ApplicationType).ToArray());
            Assert.Equal(new byte[] { 0, 1, 2 }, overview.BinaryInputChannelConfigOverviews.Select(input => input.ChannelNumber).ToArray());
        }

        [Fact]
        public void StateFrames_AreDecoded_AndShortFramesLeaveTheValuesUnset()
        {
            // A first byte of 0x8F reads as a good response and 0x80 as a bad one. A three-byte
            // valve frame lacks the control value byte, so that value stays 0.
            var valve = new FcaValveData(new byte[] { 0x8F, 2, 0x01, 200 });
            Assert.Equal((true, (byte)2, AnalogNoYes.Yes, (byte)200), (valve.IsReponseCodeOk, valve.Channel, valve.ObjectValueOverwritten, valve.ControlValue));
            Assert.False(new FcaValveData(new byte[] { 0x80, 2, 0, 0 }).IsReponseCodeOk);
            Assert.Equal(0, new FcaValveData(new byte[] { 0x8F, 2, 1 }).ControlValue);

            var output = new FcaOutputData(new byte[] { 3, 0x0B, 0x81 });
            Assert.Equal((3, true, true, true, true, Position.Open), (output.ChannelNumber, output.StaircaseLightIsRuning, output.TimeFunctionIsLocked, output.OutputIsLocked, output.ResultOfSwitching, output.Position));
            Assert.Equal(Position.Closed, new FcaOutputData(new byte[] { 3, 0, 0x01 }).Position);

            var fan = new FcaFanData(new byte[] { 1, 0xC3, 0x04, 3, 2, 0x19 });
            Assert.Equal((true, AnalogNoYes.Yes, AnalogNoYes.Yes, (byte)1), (fan.FanLocked, fan.AutomaticOperationIsActive, fan.ForcedOperation, fan.CurrentControlValue));
            Assert.Equal((true, false, (byte)3, (byte)2, (byte)1, (byte)3), (fan.Limit1IsActive, fan.Limit2IsActive, fan.CurrentSpeed, fan.RequiredSpeed, fan.MinSpeedLimit, fan.MaxSpeedLimit));
            // Dropping the sixth byte leaves MaxSpeedLimit at 0. A four-byte frame leaves
            // FanLocked false, even though its second byte, 0xC3, matches the full frame.
            var shortFan = new FcaFanData(new byte[] { 1, 0xC3, 0x04, 3, 2 });
            Assert.Equal((byte)0, shortFan.MaxSpeedLimit);
            Assert.False(new FcaFanData(new byte[] { 1, 0xC3, 0x04, 3 }).FanLocked);

            // The last byte holds one state bit per channel, and a set bit reads as Close. For
            // channel 2, 0x04 has bit 2 set and 0x03 does not.
            Assert.Equal(FcaBinaryInputState.Close, new FcaBinaryInputData(new byte[] { 0x8F, 2, 0, 0x04 }).StateOfChannel);
            Assert.Equal(FcaBinaryInputState.Open, new FcaBinaryInputData(new byte[] { 0x8F, 2, 0, 0x03 }).StateOfChannel);
        }

        [Fact]
        public void BinaryInputState_IsTheChannelsOwnBit_WhileAHigherInputIsClosed()
        {
            // Channel 1 reads only bit 1. In 0x04, bit 2 is set for a higher input but bit 1 is
            // clear, so the state is Open; 0x06 sets bit 1 too, so it is Close.
            Assert.Equal(FcaBinaryInputState.Open, new FcaBinaryInputData(new byte[] { 0x8F, 1, 0, 0x04 }).StateOfChannel);
            Assert.Equal(FcaBinaryInputState.Close, new FcaBinaryInputData(new byte[] { 0x8F, 1, 0, 0x06 }).StateOfChannel);
        }

        [Fact]
        public void ValveKinds_DependOnTheDeviceType()
        {
            // Null dependencies suffice here because only the device type and the descriptor are
            // queried.
            var types = new FcaDevice[] { new Fca1112Device(null, null), new Fca1122Device(null, null), new Fca1212Device(null, null), new Fca1222Device(null, null) };

            Assert.Equal(new ushort[] { 41119, 41120, 41121, 41122 }, types.Select(device => device.DeviceType).ToArray());
            // The 1212 and 1222 devices have the 0–10 V valve channel; the 1112 and 1122 devices
            // instead have PWM valves and show channels B and D.
            Assert.Equal(new[] { false, false, true, true }, types.Select(device => device.DeviceDescriptor.Has010VValveChannel(device)).ToArray());
            Assert.Equal(new[] { true, true, false, false }, types.Select(device => device.DeviceDescriptor.HasPwmValveChannel(device)).ToArray());
            Assert.Equal(new[] { true, true, false, false }, types.Select(device => device.DeviceDescriptor.CheckIfChannelsBAndDShouldBeDisplayed(device)).ToArray());
        }
    }
}
