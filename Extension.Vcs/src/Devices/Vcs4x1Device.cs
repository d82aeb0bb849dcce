/*
 * The VCS 4x1 controller: four channels, each with one PWM valve, two analog and one binary input,
 * no fans and no relays. Commands and monitoring are those of every HVAC controller.
 */
using Extension.Hvac.Model;
using Extension.Vcs.Configuration;
using lanleLor.Base.Interfaces;

namespace Extension.Vcs.Devices
{
    public class Vcs4x1Device : HvacDeviceBase<Vcs4x1DeviceConfiguration>
    {
        public const ushort DeviceType = 0xA0C0;
        public const string DeviceName = "VCS 4x1";
        public const string DeviceFamily = "VCS";
        public const byte NumberOfInputsPerChannel = 3;

        public Vcs4x1Device(ICommunicationController communicationController) : base(communicationController)
        {
            HasFans = false;
        }
    }
}
