/*
 * Settings of one valve: whether it is enabled, whether it is PWM or 0–10 V, how its state is
 * sent, and a 16-bit value for SendStateEveryA.
 */
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Interfaces
{
    public interface IValveConfiguration : IHvacConfigurationPart
    {
        bool IsEnabled { get; }

        GeneralValveType GeneralValveType { get; }

        ushort SendStateEveryA { get; }

        SendOutputType SendOutputType { get; }
    }
}
