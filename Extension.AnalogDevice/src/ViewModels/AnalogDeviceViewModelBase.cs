/*
 * Base view model for an analog device extension that routes device events to per-channel view
 * models. The constructor subscribes to the device's channel data event and to the read-write
 * switch event, and Dispose removes both subscriptions. Channel data goes to the channel view
 * model at the index given by the data's channel number. A mode switch is passed to every channel,
 * inverted from read-only to configuration mode.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    public abstract class AnalogDeviceViewModelBase<TAnalogDeviceModel> : ExtensionViewModelBase
        where TAnalogDeviceModel : IAnalogDevice
    {
        /// <summary>
        /// Filled by derived classes; until then, mode switches are ignored.
        /// </summary>
        protected List<ChannelViewModelBase> ChannelsViewModels;

        private readonly IEventAggregator _eventAggregator;

        public TAnalogDeviceModel Device { get; }

        /// <summary>
        /// Setting this also changes CurrentViewModel, so the value must be a valid index into
        /// ExtensionTabsViewModels or the setter throws.
        /// </summary>
        public override int Channel
        {
            get { return SelectedChannel; }
            set
            {
                SelectedChannel = value;
                CurrentViewModel = ExtensionTabsViewModels[value];
                OnPropertyChanged(nameof(Channel));
            }
        }

        protected AnalogDeviceViewModelBase(TAnalogDeviceModel device, IEventAggregator eventAggregator)
        {
            Device = device;
            _eventAggregator = eventAggregator;
            Device.ChannelDataUpdatedEvent += ModelOnChannelDataUpdatedEvent;
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
        }

        /// <summary>
        /// The event payload means read-only, so it is negated: true (read-only) turns
        /// configuration mode off on every channel.
        /// </summary>
        private void SetConfigurationMode(bool isInReadOnlyMode)
        {
            if (ChannelsViewModels == null)
            {
                return;
            }

            foreach (var channel in ChannelsViewModels)
            {
                channel.SetConfigurationMode(!isInReadOnlyMode);
            }
        }

        protected virtual void ModelOnChannelDataUpdatedEvent(object sender, EventArgs<ChannelData> e)
        {
            // Channel numbers at or past the list end are dropped; with four channel view models,
            // data for channel 4 is ignored.
            if (e.Data.Channel >= ChannelsViewModels.Count)
            {
                return;
            }
            ChannelsViewModels.ElementAt(e.Data.Channel).ApplyChannelData(e.Data);
        }

        public override void Dispose()
        { 
            Device.ChannelDataUpdatedEvent -= ModelOnChannelDataUpdatedEvent;
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
        }
    }
}
