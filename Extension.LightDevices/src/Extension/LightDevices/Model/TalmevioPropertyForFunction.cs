/*
 * Attaches a one-byte tag to each light-device function property through EnumValueByteTag; the tag
 * is separate from the enum's own values, which run 0 to 14 in declaration order.
 */
using lanleLor.Utils;

namespace Extension.LightDevices.Model
{
    public enum TalmevioPropertyForFunction
    {
        
        /// <summary>
        /// Tags from 0xD4 on match codes in TalmevioProperties; for example, OutputSwitch here and
        /// SwitchOnOff there are both 0xD4.
        /// </summary>
        [EnumValueByteTag((byte)0xD4)]
        OutputSwitch,

        [EnumValueByteTag((byte)0xD5)]
        RelativeDimming,

        [EnumValueByteTag((byte)0xD6)]
        Brigntess,

        [EnumValueByteTag((byte)0xD8)]
        Sensor,

        [EnumValueByteTag((byte)0xD9)]
        CurrentFunction,

        [EnumValueByteTag((byte)0xDC)]
        CurrentSetPoint,

        [EnumValueByteTag((byte)0xDD)]
        SetPoint,

        [EnumValueByteTag((byte)0xDE)]
        CurrentCalculatedSetPoint,

        [EnumValueByteTag((byte)0xE1)]
        DayLightCompensationFactor,

        [EnumValueByteTag((byte)0xE2)]
        ArtificialLightCalibration,

        [EnumValueByteTag((byte)0xE3)]
        DayLightCalibration,

        [EnumValueByteTag((byte)0xE4)]
        LightCalibration,

        /// <summary>
        /// These three members all carry tag 0x14, so the tag alone does not tell them apart.
        /// </summary>
        [EnumValueByteTag((byte)0x14)]
        StairControl,

        [EnumValueByteTag((byte)0x14)]
        SlaveControl,

        [EnumValueByteTag((byte)0x14)]
        LightControl,

    }
}
