/*
 * Input handles for the device, stored as Int32 and numbered from 1 to 11 with no gaps.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SahDeviceInputHandle : Int32
    {
        AL_SAHDEVICE_REQUEST_STATUS_VALUES = 1,
        AL_SAHDEVICE_COMMON_SWITCHING = 2,
        AL_SAHDEVICE_LOAD_SHEDDING_STAGE = 3,
        AL_SAHDEVICE_COMMON_TRAVEL_UP_DOWN = 4,
        AL_SAHDEVICE_COMMON_TRAVEL_STOP = 5,
        AL_SAHDEVICE_COMMON_HEIGHT = 6,
        AL_SAHDEVICE_COMMON_SLATPOSITION = 7,
        AL_SAHDEVICE_COMMON_SCENE_8_BIT = 8,
        /// <summary>
        /// Time, date and combined date-time take 9, 10 and 11, the highest values in this enum.
        /// </summary>
        AL_SAHDEVICE_TIME = 9,
        AL_SAHDEVICE_DATE = 10,
        AL_SAHDEVICE_DATE_TIME = 11
    }
}
