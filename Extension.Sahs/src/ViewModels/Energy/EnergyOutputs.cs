/*
 * Energy page for single outputs, built on EnergyViewBase<Output>. It owns the contact-status and
 * load-status panels, both of which read this object's SelectedEnergyItem. It also owns the
 * commands for the intermediate meter and the switching status. InitializeRequests reloads
 * everything for the selected output: switching status, consumption totals, an optional
 * intermediate meter, power factor and voltage, then both panels. Visibility follows the channel
 * parameters or the template. A read/write switch event toggles IsEnabled, both panels and all
 * four commands together. OnEnter and OnLeave start and stop chart refreshing.
 */
namespace Extension.Elvotix.ViewModels.Energy
{
    using Communication.Services.Interfaces;

    using Devices;

    using Extension.Elvotix.Utils;

    using lanleLor.Base;
    using lanleLor.Base.Events;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Localization;

    using Microsoft.Practices.Prism.Events;

    using Model;

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    public class EnergyOutputs : EnergyViewBase<Output>
    {
        /// <summary>
        /// Used for switching status. It takes a zero-based channel, unlike the energy measurement
        /// calls, which take SelectedEnergyItem.Index directly.
        /// </summary>
        private ISwitchingService _switchingService;
        private readonly IMessageBoxService _messageBoxService;

        private IList<string> _labels;
        private Status _switchingStatus;

        public ICommand StartIntermediateMeterCommand { get; }
        public ICommand StopIntermediateMeterCommand { get; }
        public ICommand StatusSwitchingOnCommand { get; }
        public ICommand StatusSwitchingOffCommand { get; }

        public EnergyOutputs(
            SasDevice device,
            IOutputsProvider outputsProvider,
            ISahParameterServices parameterServices,
            IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService)
            : base(
                  device,
                  outputsProvider,
                  parameterServices,
                  LocalizableStrings.Instance["OutputsString"],
                  LocalizableStrings.Instance["OutputsString"],
                  eventAggregator,
                  messageBoxService)
        {
            _switchingService = parameterServices.GetService<ISwitchingService>();
            EventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            // Both panels receive this instance so they can read the currently selected output on
            // each Initialize.
            MonitoringAndSupervisionItem1 = new ContactStatusSupervisionViewModel(device, parameterServices, this, messageBoxService);
            MonitoringAndSupervisionItem2 = new MonitoringLoadStatusViewModel(device, parameterServices, this, messageBoxService);
            // Selects the first output, or null when the provider has none.
            SelectedEnergyItem = EnergyItems.FirstOrDefault();

            // Starting the meter sends the request only; stopping it also refreshes the meter
            // display.
            StartIntermediateMeterCommand = new DelegateBasedCommand(() =>
            {
                EnergyMeasurementService.StartStopIntermediateMeter(SelectedEnergyItem.Index, true);
            });

            StopIntermediateMeterCommand = new DelegateBasedCommand(() =>
            {
                EnergyMeasurementService.StartStopIntermediateMeter(SelectedEnergyItem.Index, false);
                RefreshIntermediateMeter();
            });

            StatusSwitchingOnCommand = new DelegateBasedCommand(() =>
            {
                // The switching channel is Index - 1, so output index 1 maps to switching channel
                // 0. A false result shows the not-enabled message.
                bool isEnabled = _switchingService.SetSwitchingStatus((ushort)(SelectedEnergyItem.Index - 1), true);
                ShowMessageBox(isEnabled);
            });

            StatusSwitchingOffCommand = new DelegateBasedCommand(() =>
            {
                bool isEnabled = _switchingService.SetSwitchingStatus((ushort)(SelectedEnergyItem.Index - 1), false);
                ShowMessageBox(isEnabled);
            });

            // A fixed list of three labels, not derived from the device.
            Labels = new List<string>()
            {
                "1", "2", "3"
            };
            // Assigned after the commands are built; the commands read it only when they run, so
            // construction order does not matter.
            _messageBoxService = messageBoxService;
        }

        /// <summary>
        /// A true payload disables editing. IsEnabled is set first and then copied to both panels
        /// and to every command's CanExecuteFlag.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;
            if (MonitoringAndSupervisionItem1 is ContactStatusSupervisionViewModel contactSupervisionItem)
                contactSupervisionItem.SetReadWriteMode(IsEnabled);
            if (MonitoringAndSupervisionItem2 is MonitoringLoadStatusViewModel monitoringSupervisionItem)
                monitoringSupervisionItem.SetReadWriteMode(IsEnabled);

            ((DelegateBasedCommand)StartIntermediateMeterCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)StopIntermediateMeterCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)StatusSwitchingOnCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)StatusSwitchingOffCommand).CanExecuteFlag = IsEnabled;
        }

        /// <summary>
        /// Shows the information message only when the service returned false; success is silent.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(Extension.Elvotix.Localization.LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        protected override void InitializeRequests()
        {
            ClearCharts();
            InitialazeSeriesCollection();
            // The switching status is requested before the measurement parameters are read, and it
            // is fetched even when consumption is disabled.
            InitializeSwitchingStatus();

            Communication.Model.EnergyMeasurement energyMeasurement = EnergyMeasurementService.GetChannelEnergyMeasurementParameters(SelectedEnergyItem.Index);
            Communication.Model.EnergyMeasurementTemplate energyMeasurementTemplates = EnergyMeasurementTemplateService.GetEnergyMeasurementTemplateChannelParameters();

            IsEnergyConsumptionVisible = energyMeasurement.IsEnergyConsumptionFunctionEnabled ? Visibility.Visible : Visibility.Collapsed;
            // Voltage/power factor and switching status are always shown for outputs; only
            // consumption and the intermediate meter depend on parameters.
            IsVoltageAndPowerFactorVisible = Visibility.Visible;
            IsStatusSwitchingVisible = Visibility.Visible;

            if (energyMeasurement.IsEnergyConsumptionFunctionEnabled)
            {
                // With the consumption template in use, the template's intermediate meter flag
                // wins over the channel's own flag.
                if (energyMeasurement.UseEnergyConsumptionTemplate)
                    IsIntermediateMeterVisible = energyMeasurementTemplates.IsIntermediateMeterEnabled ? Visibility.Visible : Visibility.Collapsed;
                else
                    IsIntermediateMeterVisible = energyMeasurement.IsIntermediateMeterEnabled ? Visibility.Visible : Visibility.Collapsed;

                EnergyMeasurementService.GetTotalEnergyConsumptionValue(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    TotalEnergy = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                },
                ExecutionMode.Silent);

                EnergyMeasurementService.GetTotalEnergyConsumptionDate(SelectedEnergyItem.Index, data =>
                {
                    bool flag = data.Last() == 1;
                    if (flag)
                    {
                        string totalEnergyConsumptionDate = BitUtils.GetDate(data.Skip(4).Take(4).ToArray());
                        TotalEnergyStartDate = $"Start {totalEnergyConsumptionDate}";
                    }
                    else
                    {
                        TotalEnergyStartDate = "-";
                    }
                }, ExecutionMode.Silent);

                EnergyMeasurementService.GetTodayTotalEnergyConsumption(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    TotalTodayEnergy = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                },
                ExecutionMode.Silent);

                SelectedEnergyItem?.RefreshTotalEnergyMeter();

                // The intermediate meter value is requested only when the section is visible. It
                // uses the same skip-4, four-byte, divide-by-1000 decoding as the totals.
                if (IsIntermediateMeterVisible == Visibility.Visible)
                {
                    EnergyMeasurementService.GetIntermediateMeterEnergyConsumptionGroup(SelectedEnergyItem.Index, data =>
                    {
                        byte[] bytes = data.Skip(4).ToArray();
                        float result = BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F;
                        IntermediateMeterTotalEnergy = result.ToString();
                    });
                }

                SelectedEnergyItem?.RefreshIntermediateMeter();
            }

            // Without short frames, one request returns both values: power factor in bytes 4 to 7
            // and voltage in bytes 8 to 11. With short frames, they come from two separate
            // requests, each with its value at bytes 4 to 7.
            if (!EnergyMeasurementService.IsShortFrames())
            {
                EnergyMeasurementService.GetPowerFactorAndVoltage(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    CurrentPowerFactorCosPhi = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                    bytes = data.Skip(8).ToArray();
                    // The voltage is divided by 1000U and formatted with N0, which shows no
                    // decimals, so a combined value of 230456 is shown as 230.
                    CurrentVoltage = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000U).ToString("N0");
                });
            }
            else
            {
                EnergyMeasurementService.GetPowerFactor(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    CurrentPowerFactorCosPhi = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                });
                EnergyMeasurementService.GetVoltage(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    CurrentVoltage = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000U).ToString("N0");
                });
            }

            // The panels are initialized last, after this output's own requests have been issued.
            if (MonitoringAndSupervisionItem1 is ContactStatusSupervisionViewModel contactSupervisionItem)
                contactSupervisionItem.Initialize();

            if (MonitoringAndSupervisionItem2 is MonitoringLoadStatusViewModel monitoringSupervisionItem)
                monitoringSupervisionItem.Initialize();
        }

        /// <summary>
        /// A last byte of 1 gives Green; any other value gives Gray.
        /// </summary>
        private void InitializeSwitchingStatus()
        {
            _switchingService.GetSwitchingStatus((ushort)(SelectedEnergyItem.Index - 1), data =>
            {
                SwitchingStatus = data.Last() == 1 ? Status.Green : Status.Gray;
            });
        }

        /// <summary>
        /// The public setter raises change notification; the constructor fills this with three
        /// entries.
        /// </summary>
        public IList<string> Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                OnPropertyChanged(nameof(Labels));
            }
        }

        /// <summary>
        /// Set from InitializeSwitchingStatus; the public setter also raises change notification.
        /// </summary>
        public Status SwitchingStatus
        {
            get => _switchingStatus;
            set
            {
                _switchingStatus = value;
                OnPropertyChanged(nameof(SwitchingStatus));
            }
        }

        /// <summary>
        /// Chart refreshing runs only while the page is shown; OnLeave stops it.
        /// </summary>
        public override void OnEnter()
        {
            StartRefreshingCharts();
        }

        public override void OnLeave()
        {
            StopRefreshingCharts();
        }
    }
}
