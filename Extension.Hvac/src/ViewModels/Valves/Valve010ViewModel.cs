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
        // Read from the configuration, as the base constructor renders it into the caption before this constructor runs.
        public Valve10VType ValveType => ((Valve10VConfiguration)Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ValvesConfigurations.ValvesConfigurations.ElementAt(ValveIndex)).ValveType;

        public Valve010ViewModel(byte channel, byte valveIndex, IHvacDevice device, IEnumerable<byte> outputs) : base(device, channel, valveIndex, outputs.ToArray())
        {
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
