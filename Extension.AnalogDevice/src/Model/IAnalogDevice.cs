/*
 * Joins the base device contract, setting of analog inputs, disposal and property-change
 * notification into one analog device surface. Four events deliver channel, threshold, calculation
 * and logic data wrapped in EventArgs<T>. Properties expose the descriptor, the parsed
 * configurations and the helper services for conversion, channel limits and scaling. Methods set
 * or reset threshold and binary input values, clear communication, and schedule refreshes of one
 * analog input, the logic instances or the calculators.
 */
namespace lanleLor.AnalogDevice.Model
{
    using Base.Device;
    using Communication.Parsers;
    using EventArgs;
    using Interfaces;
    using System;
    using System.Collections.Generic;

    public interface IAnalogDevice : IDevice, IDeviceWithAnalogInputs, IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent;
        event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent;
        event EventHandler<EventArgs<CalculationData>> CalculationDataEvent;
        event EventHandler<EventArgs<LogicData>> LogicDataEvent;

        IAnalogDeviceDescriptor GenericDeviceDescriptor { get; }
        IReadConfigOverview ReadConfigOverview { get; }
        IEnumerable<ChannelConfiguration> ChannelsConfigurations { get; }
        IEnumerable<LogicConfiguration> LogicConfigurations { get; }
        IEnumerable<CalculationConfiguration> CalculationConfigurations { get; }

        IConversionService ConversionService { get; }
        IChannelInformation ChannelInformation { get; }
        IScallingService ScallingService { get; }

        void ClearCommunication();

        /// <summary>
        /// thresholdPosition picks the lower or the upper limit of the given threshold, and
        /// objectDataType gives the encoding of newValue.
        /// </summary>
        void SetThresholdValue(byte channelIndex, byte thresholdNumber, ThresholdPosition thresholdPosition, int newValue, AnalogObjectDataType objectDataType);
        void SetBinaryInputValue(byte channelIndex, byte value);
        void ResetBinaryInputValue(byte channelIndex);
        void ScheduleAnalogInputDataRefresh(byte inputIndex);
        void ScheduleLogicCalculatorsRefresh();
        void ScheduleCalculatorsDataRefresh();
    }
}
