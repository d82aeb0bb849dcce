/*
 * A step of a device's firmware update and its state, with the message that goes with it.
 */
using System;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    public class FirmwareUpdateEventArgs : EventArgs
    {
        public FirmwareUpdateEventArgs(IUpdateableDevice device, FirmwareUpdateStep step, FirmwareUpdateActionResult result, string message)
        {
            Device = device;
            Step = step;
            Result = result;
            Message = message;
        }

        public IUpdateableDevice Device { get; }
        public FirmwareUpdateStep Step { get; }
        public FirmwareUpdateActionResult Result { get; }
        public string Message { get; }
    }
}
