/*
 * Marks a firmware update step with the step the device performs after it, so the next step can be
 * announced as in progress when a step succeeds.
 */
using System;

namespace lanleLor.Ip.IPRS30.Types
{
    [AttributeUsage(AttributeTargets.Field)]
    public class IpxsNativeFirmwareUpdateNextStepAttribute : Attribute
    {
        public IpxsNativeFirmwareUpdateNextStepAttribute(FirmwareUpdateStep nextEvent)
        {
            NextEvent = nextEvent;
        }

        public FirmwareUpdateStep NextEvent { get; }
    }
}
