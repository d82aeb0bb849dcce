/*
 * The configuration-read property names whose text the names generator takes through nameof.
 */
namespace lanleLor.AnalogDevice
{
    public enum ObjectString
    {
        SetReadIdAndReadInputChannelConfiguration,
        SetReadIdAndReadOutputChannelConfiguration,
        SetReadIdAndReadThresholdConfiguration,
        SetReadIdAndReadCalculationConfiguration,
        SetReadIdAndReadLogicConfiguration
    }
}
