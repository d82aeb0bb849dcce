using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;

namespace lanleLor.AnalogDevice.Model
{
    using System.ComponentModel;

    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.Base;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface of <see cref="AnalogDeviceModel"/> that contains the data and features of analog input device.
    /// </summary>
    public interface IAnalogDeviceModel : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets device descriptor object performing all initialization of data and other objects.
        /// </summary>
        IAnalogDeviceDescriptor DeviceDescriptor { get; }

        /// <summary>
        /// Event that is thrown when device is received channel data from device.
        /// </summary>
        event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent;

        /// <summary>
        /// Event that is thrown when device is received threshold data from device.
        /// </summary>
        event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent;

        /// <summary>
        /// Event that is thrown when operation for calculation data from device has been executed.
        /// </summary>
        event EventHandler<EventArgs<CalculationData>> CalculationDataEvent;

        /// <summary>
        /// Event that is thrown when operation for logic data from device has been executed.
        /// </summary>
        event EventHandler<EventArgs<LogicData>> LogicDataEvent;

        /// <summary>
        /// Gets data container with all the channel information.
        /// </summary>
        CommonData Data { get; }

        /// <summary>
        /// Gets configurations for all read channels.
        /// </summary>
        IReadConfigOverview ReadConfigOverview { get; }

        /// <summary>
        /// Gets configurations for all channels available on the device.
        /// </summary>
        IEnumerable<ChannelConfiguration> ChannelsConfigurations { get; }

        /// <summary>
        /// Gets configuration of <see cref="LogicConfiguration"/> for each available unit.
        /// </summary>
        IEnumerable<LogicConfiguration> LogicConfigurations { get; }

        /// <summary>
        /// Gets configuration of <see cref="CalculationConfiguration"/> for each available unit.
        /// </summary>
        IEnumerable<CalculationConfiguration> CalculationConfigurations { get; }

        /// <summary>
        /// Gets conversion service for AOInfo and CUD channels.
        /// </summary>
        IConversionService ConversionService { get; }

        /// <summary>
        /// Gets channel information.
        /// </summary>
        IChannelInformation ChannelInformation { get; }

        /// <summary>
        /// Gets scalling service for temperature and angle values
        /// </summary>
        IScallingService ScallingService { get; }

        /// <summary>
        /// Reads the device value for the specified property synchronously. 
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        void RefreshProperty([System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "property")] string propertyName);



        /// <summary>
        /// Reads the device value for the specified properties synchronously. 
        /// </summary>
        /// <param name="propertyNames">The names of the properties.</param>
        void RefreshProperty(IEnumerable<string> propertyNames);


    }
}
