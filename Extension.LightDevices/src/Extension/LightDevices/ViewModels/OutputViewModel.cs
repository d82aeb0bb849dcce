/*
 * Drives one output tab: it turns user input into device calls for a single output and turns
 * device readings back into bindable properties. The constructor reads the output's control
 * function, builds commands that capture the output index, and subscribes handlers to the device's
 * events. Per-channel events carry a channel number and are ignored unless it equals OutputIndex.
 * All-channel events deliver a byte array that is indexed by OutputIndex or, for sensors, by
 * position. Entering the tab schedules a status refresh for this output and shows its help page.
 */
namespace Extension.LightDevices.ViewModels
{
    using lanleLor.Base.ViewModels;

    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Extension.LightDevices.Interfaces;
    using Extension.LightDevices.Model;

    using lanleLor.Base;
    using lanleLor.Base.Events;
    using lanleLor.Base.Interfaces;
    using lanleLor.Utils;

    using Microsoft.Practices.Prism.Events;

    public class OutputViewModel : TabItemViewModelBase
    {
        protected readonly ITalmevioDevice Device;
        protected readonly IHelpDisplayer HelpDisplayer;
        /// <summary>
        /// Placeholder shown for readings until the first matching event arrives; the constructor
        /// resets the set-point texts to it.
        /// </summary>
        private const string UnsetValue = "-";

        private Status _switchStatus, _functionStatus;
        private string _brightnessRendered;
        private byte _brightness;
        private RelativeDimmingDefinition _selectedRelativeDimmingDefinition;
        private Visibility _functionControlVisibility;
        private bool _canStartCalibration;
        private bool _canStopCalibration;

        public byte OutputIndex { get; }

        public bool CanStartCalibration
        {
            get => _canStartCalibration;
            private set
            {
                _canStartCalibration = value;
                OnPropertyChanged();
            }
        }
        public bool CanStopCalibration
        {
            get => _canStopCalibration;
            private set
            {
                _canStopCalibration = value;
                OnPropertyChanged();
            }
        }


        public string BrightnessRendered
        {
            get => _brightnessRendered;
            private set
            {
                _brightnessRendered = value;
                OnPropertyChanged();
            }
        }

        public byte Brightness
        {
            get => _brightness;
            set
            {
                _brightness = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These four have plain private setters with no change notification, so each receive
        /// handler raises OnPropertyChanged for them by name after assigning.
        /// </summary>
        public string SetPointRendered { get; private set; }
        public string CurrentSetPointRendered { get; private set; }
        public string CurrentCalculatedSetPointRendered { get; private set; }
        public string DayLightCompensatinoFactorRendered { get; private set; }

        public string OffsetValueRendered { get; } = UnsetValue;


        /// <summary>
        /// Read only when WriteSetPoint or WriteDayLightCompensationFactor runs, so the value at
        /// execution time is what gets converted with FromPercents and written.
        /// </summary>
        public byte SetPointToWrite { get; set; }
        public byte DayLightCompensationFactorToWrite { get; set; }

        public Visibility FunctionControlVisibility
        {
            get => _functionControlVisibility;
            private set
            {
                _functionControlVisibility = value;
                OnPropertyChanged();
            }
        }

        public System.Collections.Generic.IEnumerable<SensorViewModel> Sensors { get; }
        public System.Collections.Generic.IEnumerable<RelativeDimmingDefinition> RelativeDimmingDefinitions { get; }
        public ICommand SwitchOn { get; }
        public ICommand SwitchOff { get; }
        public ICommand SetBrighntess { get; }
        public ICommand StartRelativeDimming { get; }
        public ICommand ActivateFunction { get; }
        public ICommand DeactivateFunction { get; }

        public ICommand StartCalibration { get; }
        public ICommand StopCalibration { get; }
        public ICommand StartDayLightCalibration { get; }
        public ICommand StartArtificialLightCalibration { get; }
        public ICommand WriteSetPoint { get; }
        public ICommand WriteDayLightCompensationFactor { get; }

        public Status SwitchStatus
        {
            get => _switchStatus;
            private set
            {
                _switchStatus = value;
                OnPropertyChanged();
            }
        }

        public Status FunctionStatus
        {
            get => _functionStatus;
            private set
            {
                _functionStatus = value;
                OnPropertyChanged();
            }
        }

        public ControlFunction ControlFunction { get; }
        public bool LightControllerParametersEnabled { get; }

        public RelativeDimmingDefinition SelectedRelativeDimmingDefinition
        {
            get => _selectedRelativeDimmingDefinition;
            set
            {
                _selectedRelativeDimmingDefinition = value;
                OnPropertyChanged();
            }
        }


        public OutputViewModel(byte outputIndex, ITalmevioDevice device, IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator)
        {
            OutputIndex = outputIndex;
            // ToArray keeps one fixed set of SensorViewModel instances; a lazy Select would build
            // new ones on every enumeration, so values written in DeviceSensorsValuesReceived
            // would never reach the objects the view shows.
            Sensors = Enumerable
                .Range(0, device.NumberOfLightSensors)
                .Select(si => new SensorViewModel((byte)si))
                .ToArray();
            // outputIndex must be a valid position in device.Outputs, otherwise ElementAt throws
            // and the view model is not created.
            ControlFunction = device.Outputs.ElementAt(outputIndex).ControlFunction;
            LightControllerParametersEnabled = ControlFunction == ControlFunction.CntrlFunction;
            // Hidden rather than Collapsed keeps the layout space of the function controls when
            // the output is a plain dimmer.
            FunctionControlVisibility = ControlFunction == ControlFunction.JustDimmer ? Visibility.Hidden : Visibility.Visible;
            Caption = 'A'.Offset(outputIndex).ToString();
            Device = device;
            HelpDisplayer = helpDisplayer;

            // Each command captures outputIndex; those that read Brightness,
            // SelectedRelativeDimmingDefinition, SetPointToWrite or
            // DayLightCompensationFactorToWrite take the value current at the moment the command
            // executes.
            SwitchOn = new DelegateBasedCommand(() => device.SwitchOnOutput(outputIndex));
            SwitchOff = new DelegateBasedCommand(() => device.SwitchOffOutput(outputIndex));
            SetBrighntess = new DelegateBasedCommand(() => device.SetBrightnes(outputIndex, Brightness.FromPercents()));
            StartRelativeDimming = new DelegateBasedCommand(() => device.StartRelativeDimming(outputIndex, SelectedRelativeDimmingDefinition.Command));
            ActivateFunction = new DelegateBasedCommand(() => device.ActivateFunction(ControlFunction, outputIndex));
            DeactivateFunction = new DelegateBasedCommand(() => device.DeactivateFunction(ControlFunction, outputIndex));
            StartCalibration = new DelegateBasedCommand(() => device.StartCalibration(outputIndex));
            StopCalibration = new DelegateBasedCommand(() => device.StopCalibration(outputIndex));
            StartArtificialLightCalibration = new DelegateBasedCommand(()=> device.StartArtificialLightCalibration(outputIndex));
            StartDayLightCalibration = new DelegateBasedCommand(() => device.StartDaylightCalibration(outputIndex));
            WriteSetPoint = new DelegateBasedCommand(() => device.WriteSetPoint(outputIndex, SetPointToWrite.FromPercents()));
            WriteDayLightCompensationFactor = new DelegateBasedCommand(() => device.WriteDayLightCompensationFactor(outputIndex, DayLightCompensationFactorToWrite.FromPercents()));

            // The device raises these for every output, so each handler checks the channel or
            // picks this output's byte from the array.
            Device.SensorsValuesReceivedForAllChannels += DeviceSensorsValuesReceived;
            Device.SwitchStatusesReceivedForAllChannels += DeviceSwitchStatusesReceived;
            Device.BrightnessValuesReceivedForAllChannels += DeviceBrightnessValuesReceived;
            Device.FunctionStatusReceived += DeviceFunctionStatusReceived;
            Device.LightCalibrationStatusReceived += DeviceLightCalibrationStatusRead;
            Device.SetPointReceived += DeviceSetPointReceived;
            Device.CurrentSetPointReceived += DeviceCurrentSetPointReceived;
            Device.CurrentCalculatedSetPointReceived += DeviceCurrentCalculatedSetPointReceived;
            Device.DayLightCompensationFactorReceived += DeviceDayLightCompensationFactorReceived;

            // The list is materialized so the selected item is one of the same instances the view
            // lists; First throws if CreateAll yields nothing.
            RelativeDimmingDefinitions = RelativeDimmingDefinition.CreateAll().ToList();
            SelectedRelativeDimmingDefinition = RelativeDimmingDefinitions.First();

            SetPointRendered = UnsetValue;
            CurrentSetPointRendered = UnsetValue;
            CurrentCalculatedSetPointRendered = UnsetValue;
            DayLightCompensatinoFactorRendered = UnsetValue;

            // Goes through the setter so the initial value raises a change notification;
            // SetBrighntess sends 50 until the user changes it.
            Brightness = 50;

            // When the event payload is true the tab is disabled, and a false payload enables it
            // again.
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => IsEnabled = !b);
        }

        private void DeviceDayLightCompensationFactorReceived(object sender, lanleLor.Talmevio.Events.DayLightCompensationFactorReadEventArgs e)
        {
            if (OutputIndex != e.Channel)
                return;
            DayLightCompensatinoFactorRendered = e.Value.RenderToPercents();
            OnPropertyChanged(nameof(DayLightCompensatinoFactorRendered));
        }

        private void DeviceCurrentSetPointReceived(object sender, lanleLor.Talmevio.Events.CurrentSetPointReadEventArgs e)
        {
            if (OutputIndex != e.Channel)
                return;
            // A null rendering becomes an empty string here, while the other set-point handlers
            // assign whatever RenderToPercents returns.
            CurrentSetPointRendered = e.CurrentSetPoint.RenderToPercents() ?? "";
            OnPropertyChanged(nameof(CurrentSetPointRendered));
        }

        private void DeviceCurrentCalculatedSetPointReceived(object sender, lanleLor.Talmevio.Events.CurrentCalculatedSetPointReadEventArgs e)
        {
            if (OutputIndex != e.Channel)
                return;
            CurrentCalculatedSetPointRendered = e.Value.RenderToPercents();
            OnPropertyChanged(nameof(CurrentCalculatedSetPointRendered));
        }

        private void DeviceSetPointReceived(object sender, Events.SetPointReadEventArgs e)
        {
            if (OutputIndex != e.Channel)
                return;
            // Only the first data byte is rendered; an empty SetPoint array makes this index
            // throw.
            SetPointRendered = e.SetPoint[0].RenderToPercents();
            OnPropertyChanged(nameof(SetPointRendered));
        }

        private void DeviceLightCalibrationStatusRead(object sender, lanleLor.Talmevio.Events.LightCalibrationStatusReadEventArgs e)
        {
            if (e.Channel != OutputIndex)
                return;
            // Example: available and running gives Start false, Stop true; available and idle
            // gives Start true, Stop false; unavailable disables both.
            CanStartCalibration = e.LightCalibrationIsAvailable && !e.LightCalibrationIsRunning;
            CanStopCalibration = e.LightCalibrationIsAvailable && e.LightCalibrationIsRunning;
        }

        private void DeviceFunctionStatusReceived(object sender, Events.FunctionStatusReadEventArgs e)
        {
            if (e.Channel != OutputIndex)
                return;
            // Readings for a different control function on the same channel are dropped, so only
            // this output's allocated function updates the status.
            if (e.ControlFunction != ControlFunction)
                return;
            // FunctionStatusReadEventArgs maps a true flag to FunctionActiveAndMixingStarted, so
            // true ends as ReadForSure, and false, mapped to NoFunction, ends as ReadNotForSure.
            FunctionStatus = e.Status == Extension.DALI.Model.AdditionalFunctionStatus.FunctionActiveAndMixingStarted ? Status.ReadForSure : Status.ReadNotForSure;
        }

        private void DeviceBrightnessValuesReceived(object sender, byte[] e)
        {
            // The array holds one byte per output; for OutputIndex 2 the third byte is rendered.
            BrightnessRendered = e[OutputIndex].RenderToPercents();
        }

        private void DeviceSwitchStatusesReceived(object sender, byte[] e)
        {
            // Any nonzero byte counts as on: with e = {0, 7} and OutputIndex 1 the status becomes
            // ReadForSure.
            SwitchStatus = (e[OutputIndex]==0) ? Status.ReadNotForSure : Status.ReadForSure;
        }

        private void DeviceSensorsValuesReceived(object sender, byte[] e)
        {
            // Bytes are assigned to sensors in order, so e must hold at least NumberOfLightSensors
            // bytes or the indexer throws; extra bytes are ignored.
            var i = 0;
            foreach (var sensor in Sensors)
            {
                sensor.Value = e[i];
                i++;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Each time the tab is entered a refresh is scheduled for this output only, then the
            // help page is shown.
            Device.ScheduleOutputStatusRefresh(OutputIndex);
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource(@"Extension.LightDevices.Help.DLRSHelp_G1-Gx-controller_{0}.html"));
        }

    }
}
