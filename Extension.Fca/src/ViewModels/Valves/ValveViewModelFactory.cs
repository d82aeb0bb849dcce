/*
 * Picks the concrete valve page for a channel from its configured valve type, using the device
 * given at construction for each page it creates.
 */
using System;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Valves
{
    internal class ValveViewModelFactory
    {
        private readonly IFcaDevice _fcaDevice;

        internal ValveViewModelFactory(IFcaDevice device)
        {
            _fcaDevice = device;
        }

        internal ValveViewModel Create(FcaValveDeviceChannelConfiguration fcaValveDeviceChannelConfiguration,
            IHelpDisplayer helpDisplayer)
        {
            switch (fcaValveDeviceChannelConfiguration.ChannelType)
            {
                // Both 3-point types share the motor-driven page.
                case ValveDeviceType.Valve3PointOpenMaster:
                case ValveDeviceType.Valve3PointCloseSave:
                    return new MotorDrivenValveViewModel(fcaValveDeviceChannelConfiguration, _fcaDevice, helpDisplayer);
                case ValveDeviceType.ValvePulseWidthModulation:
                    // A pulse width modulation channel gets the analogue page when the device
                    // descriptor reports a 010V valve channel for this device, and the
                    // thermoelectric page otherwise.
                    if (_fcaDevice.DeviceDescriptor.Has010VValveChannel(_fcaDevice))
                    {
                        return new AnalogueValveViewModel(fcaValveDeviceChannelConfiguration, _fcaDevice, helpDisplayer);

                    }
                    return new ThermoelectricValveViewModel(fcaValveDeviceChannelConfiguration, _fcaDevice, helpDisplayer);
                case ValveDeviceType.Valve010V:
                    return new AnalogueValveViewModel(fcaValveDeviceChannelConfiguration, _fcaDevice, helpDisplayer);
                case ValveDeviceType.None:
                    // A channel with no valve type still gets a page, the unset one.
                    return new UnsetValveViewModel(fcaValveDeviceChannelConfiguration, _fcaDevice, helpDisplayer);
                default:
                    // Any other type value, such as one outside the defined enum members, raises
                    // an ArgumentException naming that value.
                    throw new ArgumentException($"Unknown valve type: {fcaValveDeviceChannelConfiguration.ChannelType}");
            }
        }

    }
}
