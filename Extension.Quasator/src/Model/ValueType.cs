/*
 * Kinds of measured values, each tagged through DescriptionAttribute with its unit symbol, for
 * example W for ActivePower and Hz for Frequency.
 */
using System.ComponentModel;

namespace lanleLor.Quasator.Model
{
    public enum ValueType
    {
        [Description("W")]
        ActivePower,
        [Description("VA")]
        ApparentPower,
        [Description("A")]
        Current,
        [Description("")]
        PowerFactor,
        [Description("V")]
        Voltage,
        [Description("")]
        CrestFactor,
        [Description("Hz")]
        Frequency
    }
}
