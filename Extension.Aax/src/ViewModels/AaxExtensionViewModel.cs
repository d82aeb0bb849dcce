/*
 * Builds the tabbed view model for an analog device extension and keeps it in step with the
 * device. The constructor creates the overview tab, then one output tab per channel instance
 * reported by the device configuration, selects the overview, and subscribes to four device update
 * events and the read/write switch event. Each device event is routed to the overview, to the
 * output tab at the event's channel index, or to both. Dispose removes the four device handlers
 * after the base cleanup.
 */
using System.Linq;

using lanleLor.Aax.Interfaces;
using lanleLor.Aax.ViewModels.Outputs;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

using Microsoft.Practices.Prism.Events;

using lanleLor.Base.Events;

namespace lanleLor.Aax.ViewModels
{
    public class AaxExtensionViewModel<TDev> : ExtensionViewModelBase
        where TDev : IAaxDevice
    {
        /// <summary>
        /// Also the first entry of ExtensionTabsViewModels; the handlers below update it directly.
        /// </summary>
        private readonly OverviewViewModel _overviewViewModel;

        /// <summary>
        /// Output tabs in channel order, so a channel index from a device event is also the tab's
        /// position in this list.
        /// </summary>
        private readonly System.Collections.Generic.List<OutputViewModel> _outputViewModels
            = new System.Collections.Generic.List<OutputViewModel>();

        protected readonly TDev Device;

        public AaxExtensionViewModel(TDev device, IEventAggregator eventAggregator, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
        {
            Device = device;
            _overviewViewModel = new OverviewViewModel(Device, helpDisplayer);
            ExtensionTabsViewModels = new System.Collections.Generic.List<TabItemViewModelBase>
            {
                _overviewViewModel,
            };

            // Example: with three channel instances this adds tabs for indexes 0, 1 and 2 after
            // the overview.
            _outputViewModels.AddRange(Enumerable
                .Range(0, Device.ReadConfigOverview.NumberOfChannelInstances)
                .Select(channelIndex => new OutputViewModel(channelIndex, Device, dispatcherService, helpDisplayer)));

            ExtensionTabsViewModels.AddRange(_outputViewModels);

            // The overview is always first, so it is the tab selected at start.
            CurrentViewModel = ExtensionTabsViewModels.First();

            // Each handler below finds its target tab by the channel index carried in the event
            // data.
            device.ChannelDataUpdatedEvent += ModelChannelDataUpdatedEvent;
            device.StateDataUpdatedEvent += ModelOnStateDataUpdatedEvent;
            device.SceneDataUpdatedEvent += ModelOnSceneDataUpdatedEvent;
            device.DevDataUpdateEvent += ModelDevDataUpdateEvent;

            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
        }

        private void ModelDevDataUpdateEvent(object sender, AnalogDevice.EventArgs.EventArgs<AnalogDevice.Communication.Parsers.RdDevDataBase> e)
        {
            _overviewViewModel.Update(e.Data);
        }

        private void ModelOnSceneDataUpdatedEvent(object sender, AnalogDevice.EventArgs.EventArgs<Model.RdSceneData> eventArgs)
        {
            _outputViewModels.ElementAt(eventArgs.Data.ChannelNumber).Update(eventArgs.Data);
        }

        private void ModelOnStateDataUpdatedEvent(object sender, EventArgs<Aax.Model.RdStateData> eventArgs)
        {
            _overviewViewModel.Update(eventArgs.Data);
            _outputViewModels.ElementAt(eventArgs.Data.ChannelIndex).Update(eventArgs.Data);
        }

        private void ModelChannelDataUpdatedEvent(object sender, EventArgs<Model.AaxChannelData> e)
        {          
            _overviewViewModel.Update(e.Data);

            // The overview has already been updated; data for an index beyond the created tabs
            // goes no further, e.g. index 2 when only two output tabs exist.
            if (e.Data.ChannelIndex >= _outputViewModels.Count)
            {
                return;
            }

            _outputViewModels.ElementAt(e.Data.ChannelIndex).Update(e.Data);
        }       

        /// <summary>
        /// The event carries a read-only flag, so it is inverted for every tab: configuration mode
        /// is on when read-only mode is off.
        /// </summary>
        private void SetConfigurationMode(bool isInReadOnlyMode)
        {
            foreach (lanleLor.Base.ViewModels.TabItemViewModelBase tab in ExtensionTabsViewModels)
            {
                tab.SetConfigurationMode(!isInReadOnlyMode);
            }
        }

        /// <summary>
        /// The device events hold delegates to this view model, so they are detached here along
        /// with the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Device.ChannelDataUpdatedEvent -= ModelChannelDataUpdatedEvent;
            Device.StateDataUpdatedEvent -= ModelOnStateDataUpdatedEvent;
            Device.SceneDataUpdatedEvent -= ModelOnSceneDataUpdatedEvent;
            Device.DevDataUpdateEvent -= ModelDevDataUpdateEvent;
        }
    }
}
