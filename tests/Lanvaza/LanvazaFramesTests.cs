/*
 * The rules the shutter actuator's jobs rest on: decoding the device's status, automatic status,
 * times and scene answers, and the KNX 2-byte float of the room temperature.
 */
using System.Linq;
using lanleLor.Lanvaza.Model;
using lanleLor.Utils;
using Xunit;

namespace Tests.Lanvaza
{
    public class LanvazaFramesTests
    {
        [Fact]
        public void ChannelStatus_DecodesTheNineByteRecord_AndTheTenthByteOnlyWhenSent()
        {
            // Ten bytes: the first nine are the status record, and the tenth carries the flags
            // that only requests of ten bytes (application 1.2 on) bring back, namely travel
            // detection, positions, inverted switch and open flap.
            var status = new ChannelStatus(1, new byte[] { 0x50, 1, 0, 0x46, 0x01, 0x0E, 0x28, 128, 64, 0x13 });

            Assert.Equal(OperatingMode.FlapMode, status.OperatingMode);
            Assert.True(status.AutomaticEnabled);
            Assert.True(status.ScenesEnabled);
            Assert.True(status.ManualOperationActive);
            Assert.True(status.MotorInMotion && status.PositionValid && status.SlatValid);
            Assert.False(status.MotorError);
            Assert.True(status.RainAlarm && status.LockActive);
            Assert.True(status.AnyAlarmActive);
            Assert.Equal(128, status.PositionHeight);
            Assert.Equal(64, status.PositionSlat);
            Assert.True(status.TravelDetectionEnabled && status.PositionsEnabled && status.InvertedSwitch);
            Assert.True(status.IsFlapOpen);

            // Without the tenth byte, the nine-byte values still decode the same, and every flag
            // taken from the tenth byte reads false.
            var nineBytes = new ChannelStatus(1, new byte[] { 0x50, 1, 0, 0x46, 0x01, 0x0E, 0x28, 128, 64 });
            Assert.Equal(128, nineBytes.PositionHeight);
            Assert.False(nineBytes.TravelDetectionEnabled);
            Assert.False(nineBytes.IsFlapOpen);

            // A status built from a channel number alone, with no answer, reports blinds mode.
            Assert.Equal(OperatingMode.BlindsMode, new ChannelStatus(1).OperatingMode);
        }

        [Fact]
        public void AutomaticStatusTimesAndScenes_AreDecodedFromTheirAnswers()
        {
            var automatic = new AutomaticStatus(0, new byte[] { 0x51, 0, 0, 0x23, 200, 100, 0x1A, 0x0C });
            Assert.True(automatic.AutomaticActive && automatic.SunActive && automatic.AutoDisableActive);
            Assert.False(automatic.PresenceActive);
            Assert.Equal(200, automatic.PositionHeightAutomatic);
            // The expected 21 agrees with the float test below: 0x0C1A decodes to 21.0, and its
            // two bytes stand last in this answer, low byte first.
            Assert.Equal(21, automatic.RoomTemperature);

            var times = new TimesResult(0, new byte[] { 0x52, 0, 0, 0x70, 0x17, 0x88, 0x13, 0x78, 0x05, 7 });
            Assert.Equal(600, times.TotalTravelTimeUp);
            Assert.Equal(500, times.TotalTravelTimeDown);
            Assert.Equal(1400, times.SlatTurnTime);
            Assert.Equal(7, times.SlatSteps);

            var scenes = new ScenesConfiguration(0, new byte[] { 0x05, 0, 0, 0, 0x01, 0, 0, 0x80 });
            Assert.Equal(new byte[] { 1, 3, 33, 64 }, scenes.EnabledScenes.ToArray());
        }

        [Fact]
        public void RoomTemperature_IsAKnx2ByteFloat_BothWays()
        {
            // KNX 2-byte float: a sign bit, four exponent bits and an eleven-bit mantissa, worth
            // 0.01 × mantissa × 2^exponent; 0x0C1A has exponent 1 and mantissa 0x41A = 1050, so
            // 0.01 × 1050 × 2 = 21.0.
            Assert.Equal(0x0C1A, EIS5Type.EncodeDouble(21.0));
            Assert.Equal(21.0, EIS5Type.GetValue(0x0C1A), 2);
            // A negative value sets the top bit, so the encoded number is cast to short unchecked
            // to keep its 16 bits unchanged; decoding must give back -5.0 to two decimals.
            Assert.Equal(-5.0, EIS5Type.GetValue(unchecked((short)EIS5Type.EncodeDouble(-5.0))), 2);
        }
    }
}
