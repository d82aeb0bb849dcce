/*
 * Lets a model-based device (IAnalogDeviceModel, read through the shared CommonData) stand where
 * the channel view models expect an IAnalogDevice: events, configurations and services come from
 * the model, forced values and thresholds are written through the value setters of the services
 * pack. The model's data is refreshed by the communication layer's property reads, so the
 * schedule calls have nothing to schedule and the configuration was read at connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Model
{
    /// <summary>
    /// Holds no device state of its own: every member either reads from the model, forwards to a
    /// setter of the services pack, or does nothing.
    /// </summary>
    public class AnalogDeviceModelAdapter : IAnalogDevice
    {
        private readonly IAnalogDeviceModel _model;
        private readonly ServicesPack _servicesPack;

        public AnalogDeviceModelAdapter(IAnalogDeviceModel model, ServicesPack servicesPack)
        {
            _model = model;
            _servicesPack = servicesPack;
        }

        /// <summary>
        /// The add and remove accessors pass each handler straight to the model's event.
        /// Subscribers are therefore attached to the model itself, and removing through the adapter
        /// removes them from the model.
        /// </summary>
        public event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent
        {
            add { _model.ChannelDataUpdatedEvent += value; }
            remove { _model.ChannelDataUpdatedEvent -= value; }
        }

        public event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent
        {
            add { _model.ThresholdDataUpdatedEvent += value; }
            remove { _model.ThresholdDataUpdatedEvent -= value; }
        }

        public event EventHandler<EventArgs<CalculationData>> CalculationDataEvent
        {
            add { _model.CalculationDataEvent += value; }
            remove { _model.CalculationDataEvent -= value; }
        }

        public event EventHandler<EventArgs<LogicData>> LogicDataEvent
        {
            add { _model.LogicDataEvent += value; }
            remove { _model.LogicDataEvent -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _model.PropertyChanged += value; }
            remove { _model.PropertyChanged -= value; }
        }

        public IAnalogDeviceDescriptor GenericDeviceDescriptor => _model.DeviceDescriptor;
        public IReadConfigOverview ReadConfigOverview => _model.ReadConfigOverview;
        public IEnumerable<ChannelConfiguration> ChannelsConfigurations => _model.ChannelsConfigurations;
        public IEnumerable<LogicConfiguration> LogicConfigurations => _model.LogicConfigurations;
        public IEnumerable<CalculationConfiguration> CalculationConfigurations => _model.CalculationConfigurations;
        public IConversionService ConversionService => _model.ConversionService;
        public IChannelInformation ChannelInformation => _model.ChannelInformation;
        /// <summary>
        /// The model's scaling service wins. The services pack's scaling service is used only when
        /// the model returns null.
        /// </summary>
        public IScallingService ScallingService => _model.ScallingService ?? _servicesPack.ScallingService;

        public IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            // An empty sequence means connecting through the adapter queues no initial read
            // operations.
            return Enumerable.Empty<IOperation>();
        }

        public void SetAnalogInputValue(byte channelIndex, object value)
        {
            // The object index is taken from the model's descriptor on every call, so it follows
            // the descriptor the model currently returns.
            _servicesPack.AnalogDeviceValueSetter.SetValue(channelIndex, value, _model.DeviceDescriptor.AnalogInputsObjectIndex);
        }

        public void ResetAnalogInputValue(byte channelIndex)
        {
            _servicesPack.AnalogDeviceValueSetter.ResetValue(channelIndex, _model.DeviceDescriptor.AnalogInputsObjectIndex);
        }

        public void SetThresholdValue(byte channelIndex, byte thresholdNumber, ThresholdPosition thresholdPosition, int newValue, AnalogObjectDataType objectDataType)
        {
            // The channel is picked by its position in the model's configuration sequence. An
            // index at or past the end makes ElementAt throw ArgumentOutOfRangeException.
            var channelConfiguration = _model.ChannelsConfigurations.ElementAt(channelIndex);
            // Only Lower goes to the lower setter; every other position is written as an upper
            // threshold. The objectDataType argument takes no part in the write.
            if (thresholdPosition == ThresholdPosition.Lower)
                _servicesPack.ThresholdValueSetter.SetLowerThresholdValue(channelConfiguration, thresholdNumber, newValue);
            else
                _servicesPack.ThresholdValueSetter.SetUpperThresholdValue(channelConfiguration, thresholdNumber, newValue);
        }

        public void SetBinaryInputValue(byte channelIndex, byte value)
        {
            // Calling either binary-input method on this adapter always throws, so callers must
            // not offer binary inputs for a model-based device.
            throw new NotSupportedException("A model-based analog device has no binary inputs.");
        }

        public void ResetBinaryInputValue(byte channelIndex)
        {
            throw new NotSupportedException("A model-based analog device has no binary inputs.");
        }

        /// <summary>
        /// Has no body, so calling it through the adapter changes nothing.
        /// </summary>
        public void ClearCommunication()
        {
        }

        /// <summary>
        /// Has no body, so calling it through the adapter changes nothing.
        /// </summary>
        public void ScheduleAnalogInputDataRefresh(byte inputIndex)
        {
        }

        public void ScheduleLogicCalculatorsRefresh()
        {
        }

        public void ScheduleCalculatorsDataRefresh()
        {
        }

        /// <summary>
        /// Disposes neither the model nor the services pack; they stay with whoever created them.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
