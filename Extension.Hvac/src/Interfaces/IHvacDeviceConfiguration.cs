/*
 * Whole-device configuration: general and manual-operation settings, the heating and cooling
 * setpoint sets, controller component and actuating values, and one IHvacChannelConfiguration per
 * channel. It is itself an IHvacConfigurationPart, so it is filled through Initialize like its
 * parts.
 */
using System.Collections.Generic;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration;

namespace Extension.Hvac.Interfaces
{
    public interface IHvacDeviceConfiguration : IHvacConfigurationPart
    {
        Model.Enums.GeneralConfiguration GeneralConfiguration { get; }
        
        ManualOperationConfiguration ManualOperationConfiguration { get; }

        /// <summary>
        /// Unlike every other member, the two setpoint sets are settable, so they can be replaced
        /// after Initialize.
        /// </summary>
        SetpointConfiguration HeatingSetPointsConfiguration { get; set; }

        SetpointConfiguration CoolingSetPointsConfiguration { get; set; }

        ControllerComponents ControllerComponents { get; }

        ActuatingValues ActuatingValues { get; }

        IEnumerable<IHvacChannelConfiguration> ChannelsConfigurations { get; }
    }
}
