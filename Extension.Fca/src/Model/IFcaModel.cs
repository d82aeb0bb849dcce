using System;
using System.Collections.Generic;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Fca.Data;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.Model
{
    using lanleLor.AnalogDevice.Interfaces;

    /// <summary>
    /// Interface for FCA model.
    /// </summary>
    public interface IFcaModel: IAnalogDeviceModel
    {
        /// <summary>
        /// Occurs when valve channel state updated.
        /// </summary>
        event EventHandler<EventArgs<FcaValveData>> ValveChannelDataUpdatedEvent;

        /// <summary>
        /// Occurs when fan data was updated
        /// </summary>
        event EventHandler<EventArgs<FcaFanData>> FanDataEvent;

        /// <summary>
        /// Occurs when binary input channel state updated.
        /// </summary>
        event EventHandler<EventArgs<FcaBinaryInputData>> BinaryInputChannelDataUpdatedEvent;

        /// <summary>
        /// Occurs when output channel state updated.
        /// </summary>
        event EventHandler<EventArgs<FcaOutputData>> OutputChannelDataUpdatedEvent;

        /// <summary>
        /// Occurs when channel priorities updated.
        /// </summary>
        event EventHandler<EventArgs<ChannelPriorities>> ChannelPrioritiesUpdatedEvent;

        /// <summary>
        /// Gets the FCA valves read configuration overview.
        /// </summary>
        FcaValvesReadCfgOverview FcaValvesReadCfgOverview { get; }

        /// <summary>
        /// Gets the FCA binary inputs read configuration overview.
        /// </summary>
        FcaBinaryInputsReadCfgOverview FcaBinaryInputsReadCfgOverview { get; }
        
        /// <summary>
        /// Gets the channel configuration.
        /// </summary>
        IEnumerable<FcaValveDeviceChannelConfiguration> ValveChannelConfigurations { get; }

        /// <summary>
        /// Gets the analog input channel configurations.
        /// </summary>
        IEnumerable<TemperatureAnalogInputChannelConfiguration> AnalogInputChannelConfigurations { get; }

        /// <summary>
        /// Gets the binary input channel configurations.
        /// </summary>
        IEnumerable<FcaBinaryInputChannelConfiguration> BinaryInputChannelConfigurations { get; }

        /// <summary>
        /// Gets the FCA device type.
        /// </summary>
        ushort DeviceType { get; }

        /// <summary>
        /// Gets the version of the application.
        /// </summary>
        Version ApplicationVersion { get; }
    }
}
