/*
 * Describes the analog-device model that the rest of the tool uses. It exposes the static
 * descriptor, the shared data, the parsed channel, logic and calculation configurations, and the
 * conversion and scaling services. It raises events when channel, threshold, calculation or logic
 * data change, supports property-change notification and must be disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Model
{
    public interface IAnalogDeviceModel : IDisposable, INotifyPropertyChanged
    {/// <summary>
        /// Static device absolute information
        /// </summary>
        IAnalogDeviceDescriptor DeviceDescriptor { get; }
        event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent;
        event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent;
        event EventHandler<EventArgs<CalculationData>> CalculationDataEvent;
        event EventHandler<EventArgs<LogicData>> LogicDataEvent;
        /// <summary>
        /// The same CommonData type whose Read member ReadMonitor watches for changes.
        /// </summary>
        CommonData Data { get; }
        IReadConfigOverview ReadConfigOverview { get; }
        IEnumerable<ChannelConfiguration> ChannelsConfigurations { get; }
        IEnumerable<LogicConfiguration> LogicConfigurations { get;}
        IEnumerable<CalculationConfiguration> CalculationConfigurations { get;}
        IConversionService ConversionService { get;  }

        IChannelInformation ChannelInformation { get; }

        IScallingService ScallingService { get; }
        /// <summary>
        /// One overload refreshes a single property by name; the other refreshes several in one
        /// call.
        /// </summary>
        void RefreshProperty(string propertyName);
        void RefreshProperty(IEnumerable<string> propertyNames);
    }
}
