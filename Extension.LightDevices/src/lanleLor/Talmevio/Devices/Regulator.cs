/*
 * Lists property codes and object codes as numeric enum values. Several object members share 0x09
 * or 0x06, so one of those values alone does not identify a single member.
 */
namespace lanleLor.Talmevio.Devices
{
    public enum TalmevioProperties
    {
        /// <summary>
        /// 0x14 is also the tag shared by the three control members of TalmevioPropertyForFunction.
        /// </summary>
        ControlFunction = 0x14,
        SwitchOnOff = 0xD4,
        RelativeDimming = 0xD5,
        SetBrightnessValue = 0xD6,
        SetPoint = 0xDD,
        DayLightCompensationFactor = 0xE1,
        ArtificialLightCalibration = 0xE2,
        DayLightCalibration = 0xE3,
        LightCalibration = 0xE4,
    }

    public enum TalmevioObjects
    {
        StairControl = 0x06,
        SlaveControl = 0x07,
        LightControl = 0x08,

        LightCalibration = 0x09,
        DayLightCalibration = 0x09,
        ArtificialLightCalibration = 0x09,

        SetPoint = 0x09,

        DayLightCompensationFactor = 0x09,

        RelativeDimming = 0x06,
        
    }
}
