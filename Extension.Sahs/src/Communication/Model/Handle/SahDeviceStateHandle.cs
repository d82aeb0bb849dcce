/*
 * Two device state handles, Int32 values 1 and 2; zero has no name.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{

    public enum SahDeviceStateHandle : Int32
    {
        STA_CM_CENTRAL_LOAD_SHEDDING = 1,
        STA_CM_CENTRAL_LOAD_SHEDDING_CLIENT = 2
    }
}
