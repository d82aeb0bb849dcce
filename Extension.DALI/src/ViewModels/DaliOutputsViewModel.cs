/*
 * Builds the DALI tab with one addresses-and-groups view per device output and passes legend
 * visibility and configuration mode to all of them. The generic subclass also handles the
 * connection controller's write-mode event. It switches the device's recently selected output into
 * or out of configuration mode, remembering the state per output so that repeated events with the
 * same value send nothing. Dispose must run to detach that event handler.
 */
using lanleLor.Utils;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;


namespace Extension.DALI.ViewModels
{
    public class DaliOutputsViewModel<T> : DaliOutputsViewModel
        where T : IDaliDevice
    {
        private readonly IConnectionController _connectionController;
        
        /// <summary>
        /// There is one flag per output, indexed by output number and sized from
        /// NumberOfDaliOutputs. RecentlySelectedOutput must stay below that count, or the indexing
        /// throws.
        /// </summary>
        private readonly bool[] _isChannelInWriteMode;
        
        private readonly T _device;

        public DaliOutputsViewModel(T daliDevice, IMessageBoxService messageBoxService, IEventAggregator eventAggregator,
            ICommunicationController communicationController,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            IDispatcherService dispatcherService,
            IHelpDisplayer helpDisplayer, IConnectionController connectionController,
            LightDeviceSettings lightDeviceSettings)

            : base(daliDevice, messageBoxService, eventAggregator, communicationController,
                propertiesToBeRefreshedProvider, dispatcherService, helpDisplayer, lightDeviceSettings)
        {
            _device = daliDevice;
            _connectionController = connectionController;
            _isChannelInWriteMode = new bool[daliDevice.NumberOfDaliOutputs];
            _connectionController.WriteModeEnabled += ConnectionControllerWriteModeEnabled;
            
        }

        /// <summary>
        /// Only the output selected at the time of the event is toggled. For example, with output 1
        /// selected and its flag false, a true event toggles output 1 on the device and sets the
        /// flag, and a second true event does nothing.
        /// </summary>
        private void ConnectionControllerWriteModeEnabled(object sender, bool writeModeEnabled)
        {
            if (writeModeEnabled != _isChannelInWriteMode[_device.RecentlySelectedOutput])
            {
                _device.ToggleConfigurationMode(_device.RecentlySelectedOutput, writeModeEnabled);
                _isChannelInWriteMode[_device.RecentlySelectedOutput] = writeModeEnabled;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribing drops the controller's reference to this handler. Otherwise write-mode
            // events would keep reaching a disposed view model.
            _connectionController.WriteModeEnabled -= ConnectionControllerWriteModeEnabled;
        }
    }

    public abstract class DaliOutputsViewModel : TabItemViewModelBase
    {
        private readonly IDaliDevice _daliDevice;

        protected DaliOutputsViewModel(IDaliDevice daliDevice, IMessageBoxService messageBoxService, IEventAggregator eventAggregator,
            ICommunicationController communicationController, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
             IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, LightDeviceSettings lightDeviceSettings)
        {
            _daliDevice = daliDevice;
            Caption = "DALI";
            OutputsViewModel = new OutputsContainerViewModel();
            // Item order matches output numbers, and OnEnter and SetLegendVisibility rely on this
            // when they index Items by output.
            for (var output = 0; output < daliDevice.NumberOfDaliOutputs; output++)
            {
                
                var addressesAndGroupsViewModel = new AddressesAndGroupsViewModel(daliDevice, messageBoxService, eventAggregator, (byte) output,
                    propertiesToBeRefreshedProvider,
                    communicationController, dispatcherService, helpDisplayer, lightDeviceSettings);
                OutputsViewModel.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(output),
                    addressesAndGroupsViewModel));
            }
        }

        public OutputsContainerViewModel OutputsViewModel { get; }

        public override void OnEnter()
        {
            base.OnEnter();
            // This restores the last selected output tab. The output number is a valid index
            // because items were added in output order.
            OutputsViewModel.SelectedIndex = _daliDevice.RecentlySelectedOutput;
        }

        public void SetLegendVisibility(bool isVisible)
        {
            // The cast expects each item's content to be the AddressesAndGroupsViewModel created
            // in the constructor.
            for (var output = 0; output < _daliDevice.NumberOfDaliOutputs; output++)
            {
                ((AddressesAndGroupsViewModel) OutputsViewModel.Items[output].Content).LegendVisibility =
                    isVisible
                        ? System.Windows.Visibility.Visible
                        : System.Windows.Visibility.Collapsed;
            }
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The base state is updated first, and then each output view gets the same mode.
            base.SetConfigurationMode(isConfigurationModeEnabled);

            foreach (OutputContainerItem output in OutputsViewModel.Items)
            {
                ((AddressesAndGroupsViewModel) output.Content).IsConfigurationMode =
                    isConfigurationModeEnabled;
            }
        }
    }
}
