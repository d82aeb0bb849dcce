/*
 * Eleven types numbered 1 to 11; zero, the default value, matches none of them.
 */
namespace Extension.Elvotix.Model
{
    public enum ThresholdType
    {
        PercentDpt5001 = 1,
        MeterPulsesDpt5010,
        MeterPulsesDpt7001,
        TemperatureDpt9001,
        LuxDpt9004,
        MADpt9021,
        ADpt14019,
        WDpt14056,
        KWDpt9024,
        WhDpt13010,
        KWhDpt13013
    }
}
