/*
 * State handles for the threshold logic, Int32 values 1 to 4; zero, the enum's default, has no
 * name.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SahLogicStateHandle : Int32
    {
        STA_THRESHOLD_LOWER_LIMIT = 1,
        
        STA_THRESHOLD_UPPER_LIMIT = 2,
        
        STA_THRESHOLD_LATEST_OBJECT_VALUE = 3,
        
        STA_THRESHOLD_THRESHOLD_TYPE = 4
    }
}
