/*
 * Shows the contact-status supervision panel for the output currently selected in the owning
 * EnergyOutputs view model. Initialize chooses the panel's visibility from either the channel's
 * own parameters or the shared template. It then asks the energy measurement service for the
 * supervision status and turns two bits of the last returned byte into red or gray indicators. The
 * acknowledge command sends an acknowledgement for the same channel. When the service returns
 * false, it shows the localized "NotEnabledInEts" information message. EnergyOutputs drives this
 * class through Initialize and SetReadWriteMode.
 */
namespace Extension.Elvotix.ViewModels.Energy
{
    using Communication.Model;
    using Communication.Services.Interfaces;

    using Devices;

    using Extension.Elvotix.Utils;

    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.ViewModels;

    using Localization;

    using System.Linq;
    using System.Windows.Input;

    public class ContactStatusSupervisionViewModel : ViewModelBase
    {
        private readonly IEnergyMeasurementService _energyMeasurementService;
        private readonly IEnergyMeasurementTemplateService _energyMeasurementTemplateService;
        private readonly EnergyOutputs _energyOutputs;
        private readonly IMessageBoxService _messageBoxService;

        private Status _contactOpenAndCurrentFlowsStatus;
        private Status _cntactCloseAndNoCurrentFlowsStatus;

        public ICommand StatusSupervisionAcknowledgeCommand { get; }

        public ContactStatusSupervisionViewModel(
            SasDevice device,
            ISahParameterServices parameterServices,
            EnergyOutputs energyOutputs,
            IMessageBoxService messageBoxService)
        {
            _energyMeasurementService = parameterServices.GetService<IEnergyMeasurementService>();
            _energyMeasurementTemplateService = parameterServices.GetService<IEnergyMeasurementTemplateService>();
            _energyOutputs = energyOutputs;
            _messageBoxService = messageBoxService;
            Caption = LocalizableStrings.Messages["ContactStatusSupervision"].ToString();

            StatusSupervisionAcknowledgeCommand = new DelegateBasedCommand(StatusSupervisionAcknowledge);
        }

        /// <summary>
        /// Sets the command's CanExecuteFlag from IsEnabled after IsEnabled is assigned, so the
        /// panel state and the acknowledge button always match.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;
            ((DelegateBasedCommand)StatusSupervisionAcknowledgeCommand).CanExecuteFlag = IsEnabled;
        }

        public void Initialize()
        {
            // The channel index comes from the owner's SelectedEnergyItem, so an output must
            // already be selected before Initialize runs.
            EnergyMeasurement energyMeasurement = _energyMeasurementService.GetChannelEnergyMeasurementParameters(_energyOutputs.SelectedEnergyItem.Index);
            EnergyMeasurementTemplate energyMeasurementTemplates = _energyMeasurementTemplateService.GetEnergyMeasurementTemplateChannelParameters();
            // When the channel uses the template, the template's enabled flag decides visibility
            // and the channel's own flag is ignored.
            if (energyMeasurement.UseContactStatusSupervisionTemplate)
                Visibility = energyMeasurementTemplates.IsContactSupervisionFunctionEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            else
                Visibility = energyMeasurement.IsContactSupervisionFunctionEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // Only the last byte of the response is read. Bit 3 drives the
            // contact-open-with-current indicator and bit 4 drives the
            // contact-closed-without-current indicator; a clear bit gives Gray.
            _energyMeasurementService.GetContactStatusSupervision(_energyOutputs.SelectedEnergyItem.Index, data =>
            {
                ContactOpenAndCurrentFlowsStatus = data.Last().IsBitSet(3) ? Status.Red : Status.Gray;
                OnPropertyChanged(nameof(ContactOpenAndCurrentFlowsStatus));

                ContactCloseAndNoCurrentFlowsStatus = data.Last().IsBitSet(4) ? Status.Red : Status.Gray;
                OnPropertyChanged(nameof(ContactCloseAndNoCurrentFlowsStatus));
            });
        }

        /// <summary>
        /// Sends the acknowledgement for the selected channel; a false result only shows the
        /// information message and changes no state here.
        /// </summary>
        private void StatusSupervisionAcknowledge()
        {
            bool isEnabled = _energyMeasurementService.StatusSupervisionAcknowledge(_energyOutputs.SelectedEnergyItem.Index);
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// The private setter raises change notification; Initialize only ever assigns Red or Gray
        /// to it.
        /// </summary>
        public Status ContactOpenAndCurrentFlowsStatus
        {
            get => _contactOpenAndCurrentFlowsStatus;
            private set
            {
                _contactOpenAndCurrentFlowsStatus = value;
                OnPropertyChanged(nameof(ContactOpenAndCurrentFlowsStatus));
            }
        }

        /// <summary>
        /// Mirrors the property above for bit 4 and is backed by the field declared second.
        /// </summary>
        public Status ContactCloseAndNoCurrentFlowsStatus
        {
            get => _cntactCloseAndNoCurrentFlowsStatus;
            private set
            {
                _cntactCloseAndNoCurrentFlowsStatus = value;
                OnPropertyChanged(nameof(ContactCloseAndNoCurrentFlowsStatus));
            }
        }
    }
}
