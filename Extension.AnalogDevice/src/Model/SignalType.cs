/*
 * Lists the input signal and sensor kinds, each with Description text for display. Codes 1 to 29
 * reuse some numbers from AnalogSignalType but not always with the same meaning: 13 is Kty2000_ohm
 * there but Kt_Kty_50_150 here, and 16 and 17 are named only here. The values 10, 14, 15, 18 to 22
 * and 25 to 28 have no member.
 */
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

        /// <summary>
        /// This member and Pt100_3Conductor_50_150 share the same Description, as do the two PT1000
        /// ranges, so display text alone can't recover the member.
        /// </summary>
        [Description("PT100 -50-150°C")] Pt100_2Conductor_50_150 = 9,

        [Description("Contact")] Contact = 11,

        [Description("PT1000 -50-150°C")] Pt1000_2Conductor_1000_50_150 = 12,

        [Description("KT/KTY -50-150°C")] Kt_Kty_50_150 = 13,

        [Description("PT100 -50-150°C")] Pt100_3Conductor_50_150 = 16,

        [Description("PT1000 -50-150°C")] Pt1000_3Conductor_1000_50_150 = 17,
        [Description("Rain amount")] RainAmount = 23,

        [Description("Rain on/off")] RainOnOff = 24,
        [Description("Other sensors")] OtherSensors = 29,

        /// <summary>
        /// Shares the "0-10V" text with Signal010V at 3, though the two values differ.
        /// </summary>
        [Description("0-10V")] Voltage10V = 30,
        [Description("0-10V Mu")] Voltage10VMu = 31,
        [Description("0-30V")] Voltage30V = 32,
        [Description("0-30V Mu")] Voltage30VMu = 33,
        [Description("0-10mA")] Current10mA = 34,
        [Description("0-10mA Mu")] Current10mAMu = 35,
        [Description("Resistance")] Resistance = 36,
        [Description("PT100")] PlatinumResistanceThermometerPt100 = 37,
        [Description("PT1000")] PlatinumResistanceThermometerPt1000 = 38,
        [Description("Ni1000")] FilAmentNickelNi1000 = 39,
        [Description("Ni100 TK5000")] NickelResistanceThermometerNi100Tk5000 = 40,
        [Description("Ni1000 TK5000")] NickelResistanceThermometerNi1000Tk5000 = 41,
        [Description("Floating point interrogation")] FloatingPointInterrogation = 42,

        [Description("Binary input")] InputBinary = 43,
        [Description("Temperature")] InputTemperature = 44,
        [Description("Temperature (humidity)")] InputTemperatureHum = 45,
        [Description("Temperature (resistance)")] InputTemperatureOhm = 46,
        [Description("Temperature (relative humidity)")] InputTemperatureRh = 47,
        [Description("Temperature (NTC)")] InputTemperatureNtc = 48,
        [Description("Temperature sensor 21")] B3_DSGVA9_21 = 49,
        [Description("Temperature sensor 22")] B3_DSGVA9_22 = 50,
        [Description("Temperature sensor 23")] B3_DSGVA9_23 = 51,
        [Description("Temperature sensor 24")] B3_DSGVA9_24 = 52,
        [Description("Temperature sensor 25")] B3_DSGVA9_25 = 53,
        [Description("Border 48 V UG / 230 V AC")] BORDERS48UG230VAC = 54,
        /// <summary>
        /// Pt100 and Pt1000 alias 37 and 38, while Pt_1000 below aliases 12, so Pt1000 and Pt_1000
        /// are different values despite the similar names.
        /// </summary>
        Pt100 = PlatinumResistanceThermometerPt100,
        Pt1000 = PlatinumResistanceThermometerPt1000,

        [Description("Current")] Current = 55,
        [Description("Voltage")] Voltage = 56,
        [Description("Resistance PTC")] Resistance_PTC = 57,
        [Description("Resistance NTC")] Resistance_NTC = 58,
        Pt_1000 = Pt1000_2Conductor_1000_50_150,
        FloatingPoint = FloatingPointInterrogation
    };

    /// <summary>
    /// The values are set to 20 and 21, so a default ThresholdPosition of 0 is neither Lower nor
    /// Upper.
    /// </summary>
    public enum ThresholdPosition
    {
        Lower = 20,
        Upper = 21
    }
}
