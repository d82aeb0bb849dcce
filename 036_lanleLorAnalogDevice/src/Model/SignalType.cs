using System.ComponentModel;

namespace lanleLor.AnalogDevice.Model
{
    public enum SignalType
    {
        [Description("Unused")] Unused = 0,

        [Description("0-1V")] Signal01V = 1,
        [Description("0-5V")] Signal05V = 2,
        [Description("0-10V")] Signal010V = 3,
        [Description("1-10V")] Signal110V = 4,
        [Description("0-20mA")] Signal020mA = 5,
        [Description("4-20mA")] Signal420mA = 6,
        [Description("0-1000Ohm")] Signal01000Ohm = 7,

        [Description("Contact (level detection)")] ContactLevelDetection = 8,

        [Description("PT100 -50-150°C")] Pt100_2Conductor_50_150 = 9,

        [Description("Contact")] Contact = 11,

        [Description("PT1000 -50-150°C")] Pt1000_2Conductor_1000_50_150 = 12,

        [Description("KT/KTY -50-150°C")] Kt_Kty_50_150 = 13,

        [Description("PT100 -50-150°C")] Pt100_3Conductor_50_150 = 16,

        [Description("PT1000 -50-150°C")] Pt1000_3Conductor_1000_50_150 = 17,
        [Description("Rain amount")] RainAmount = 23,

        [Description("Rain on/off")] RainOnOff = 24,
        [Description("Other sensors")] OtherSensors = 29
    };

    public enum ThresholdPosition
    {
        Lower = 20,
        Upper = 21
    }
}
