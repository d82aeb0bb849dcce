using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Hvac.ViewModels.Valves
{
    /// <summary>
    /// View Model for valve driven with 0..10V
    /// </summary>
    public class Valve010ViewModel : ValveViewModelBase
    {
        public Valve10VType ValveType { get; }

        public Valve010ViewModel(byte channel, byte valveIndex, IHvacDevice device, IEnumerable<byte> outputs) : base(device, channel, valveIndex, outputs.ToArray())
        {
            var valveConfiguration = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).ValvesConfigurations.ValvesConfigurations.ElementAt(valveIndex);
            var valve10VConfiguration = (Valve10VConfiguration)valveConfiguration;
            ValveType = valve10VConfiguration.ValveType;
        }

        protected override string RenderValveType()
        {
            switch (ValveType)
            {
                case Valve10VType.Normal:
                    return "Normal";
                case Valve10VType.SixWay:
                    return "6-way";
                default:
                    return "Unknown";
            }
        }

    }
}
