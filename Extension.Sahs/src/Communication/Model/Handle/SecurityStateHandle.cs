/*
 * Security state handles backed by Int32.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SecurityStateHandle : Int32
    {
        STA_ALARMS_AND_PRIORITY = 1,
        
        STA_ALARMS_AND_PRIORITY_SOURCES = 2,
        
        STA_ALARMS_AND_PRIORITY_ALARM_VALUES_SAFETY_1 = 3,
        
        /// <summary>
        /// Values 4 and 5 have no name, so casting them yields an undefined enum value.
        /// </summary>
        STA_ALARMS_AND_PRIORITY_ALARM_VALUES_WIND_1 = 6
    }
}
