/*
 * Single output handle for the device, backed by Int32 with value 1.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SahDeviceOutputHandle : Int32
    {
        AL_SAHDEVICE_IN_OPERATION = 1
    }
}
