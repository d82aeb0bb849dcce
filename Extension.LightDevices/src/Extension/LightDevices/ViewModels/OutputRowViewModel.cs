/*
 * Holds the displayed state of one lighting output row, a device or a group, and derives its texts
 * and button visibilities from raw values pushed in by the owning AllViewModel or by subclasses.
 * Setting BrightnessLevel, AdditionalFunctionStatus, StairFunctionStatus, BurnIn or ForceLock
 * updates several dependent properties together, and each one raises PropertyChanged so WPF
 * bindings refresh. Subclasses supply the switch, dim and toggle commands and implement
 * OnBrightnessSet, which the shared SetBrightnessLevel command calls. AdditionalFunction must be
 * assigned before AdditionalFunctionStatus, because both the rendered text and the button
 * visibilities read it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Model;
using Extension.DALI;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.GUI.Annotations;
using lanleLor.Utils;
using Status = lanleLor.Base.Status;

namespace Extension.LightDevices.ViewModels
{
    public abstract class OutputRowViewModel: System.ComponentModel.INotifyPropertyChanged
    {
        protected const string UnavailableText = "-";
        private Status _switchStatus;
        private bool _isEmergencyDevice;
        protected AdditionalFunctionStatus _additionalFunctionStatus;
        private AdditionalFunctionStatus _stairFunctionStatus;
        private string? _sensorValueRendered = "-";
        private string _controlFunctionStatus = "-";
        private string _staircaseFunctionRendered = "-";
        private AdditionalFunctionStatus _burnIn;
        private AdditionalFunctionStatus _forceLock;
        private string _burnInRendered = "-";
        private string _forceLockRendered = "-";
        private Visibility _switchOffGroupVisiblity = Visibility.Collapsed;
        private Visibility _switchOnGroupVisibility = Visibility.Collapsed;
        private Visibility _additionalFunctionActivateVisibility = Visibility.Collapsed;
        private Visibility _additionalFunctionDeactivateVisibility = Visibility.Collapsed;
        private Visibility _activateStaircaseVisibility = Visibility.Collapsed;
        private Visibility _deactivateStaircaseVisibility = Visibility.Collapsed;
        private Visibility _slaveTypeVisibility = Visibility.Collapsed;
        /// <summary>
        /// Left at its default, which is Visibility.Visible, so a row shows until it is hidden
        /// through Visiblity.
        /// </summary>
        private Visibility _visibility;
        private string? _brightnessLevelRendered;
        private string _supportedSlaveDeviceTypes;
        private byte _desiredBrightnessLevel;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual bool IsConfigured { get; protected set; } = true;

        protected OutputRowViewModel(AllViewModel parent, GroupOrDevice itemType, byte itemIndex)
        {
            Parent = parent;
            ItemType = itemType;
            ItemIndex = itemIndex;
            // One-based number for display: ItemIndex 0 shows as 1. It is an int, so index 255
            // gives 256 without wrapping.
            DisplayedNumber = itemIndex + 1;
            // The lambda reads parent.Channel and DesiredBrightnessLevel each time it runs, so it
            // uses the current slider value and the parent's channel, not this row's Channel
            // property.
            SetBrightnessLevel = new DelegateBasedCommand(() => OnBrightnessSet(parent.Channel, itemIndex, DesiredBrightnessLevel.FromPercents()));
            // Copied once at construction; later changes on the parent do not reach existing rows.
            SlaveTypeVisibility = parent.SlaveTypeVisibility;
            try
            {
                switch (itemType)
                {
                    case GroupOrDevice.Device:
                        ItemTypeRendered = LocalizableStrings.Messages["Device2"].ToString();
                        break;
                    case GroupOrDevice.Group:
                        ItemTypeRendered = LocalizableStrings.Messages["Group"].ToString();
                        break;
                }
            }
            catch
            {
                ItemTypeRendered = itemType.ToString();
            }
        }

        public Visibility Visiblity
        {
            get { return _visibility; }
            protected internal set { _visibility = value; OnPropertyChanged(); }
        }

        public bool IsEmergencyDevice
        {
            get { return _isEmergencyDevice; }
            set { _isEmergencyDevice = value; OnPropertyChanged(); }
        }


        public string SupportedSlaveDeviceTypes
        {
            get { return _supportedSlaveDeviceTypes; }
            // Also raises IsConfigured, so that bindings re-read it, since subclasses may override
            // it.
            set { if (value == _supportedSlaveDeviceTypes) return; _supportedSlaveDeviceTypes = value; OnPropertyChanged(nameof(IsConfigured)); OnPropertyChanged(); }
        }

        public ICommand? SwitchOff { get; protected set; }
        public ICommand? SwitchOn { get; protected set; }

        public ICommand ActivateAdditionalFunction { get; protected set; }
        public ICommand DeactivateAdditionalFunction { get; protected set; }


        public ICommand ActivateStaircaseFunction { get; protected set; }
        public ICommand DeactivateStaircaseFunction { get; protected set; }
        public AdditionalFunction AdditionalFunction { get; protected internal set; }


        public AdditionalFunctionStatus BurnIn
        {
            get { return _burnIn; }
            // BurnInRendered is set before this property's own notification, so a handler of
            // BurnIn already sees the matching text.
            internal set { _burnIn = value; BurnInRendered = value.Render(); OnPropertyChanged(); }
        }

        public AdditionalFunctionStatus ForceLock
        {
            get { return _forceLock; }
            internal set { _forceLock = value; ForceLockRendered = value.Render(); OnPropertyChanged(); }
        }

        public string? BurnInRendered
        {
            get { return _burnInRendered; }
            private set { _burnInRendered = value; OnPropertyChanged(); }
        }

        public string? ForceLockRendered
        {
            get { return _forceLockRendered; }
            private set { _forceLockRendered = value; OnPropertyChanged(); }
        }
        
        public AllViewModel Parent { get; }

        internal void ResetConfigurationStatus()
        {
            OnPropertyChanged(nameof(IsConfigured));
        }

        public Visibility SwitchOffGroupVisibility
        {
            get => _switchOffGroupVisiblity;
            private set { _switchOffGroupVisiblity = value; OnPropertyChanged(); }
        }

        public Visibility SwitchOnGroupVisibility
        {
            get => _switchOnGroupVisibility;
            private set { _switchOnGroupVisibility = value; OnPropertyChanged(); }
        }


        public Visibility AdditionalFunctionActivateVisibility
        {
            get => _additionalFunctionActivateVisibility;
            protected set { _additionalFunctionActivateVisibility = value; OnPropertyChanged(); }
        }

        public Visibility AdditionalFunctionDeactivateVisibility
        {
            get => _additionalFunctionDeactivateVisibility;
            protected set { _additionalFunctionDeactivateVisibility = value; OnPropertyChanged(); }
        }


        public Visibility ActivateStaircaseVisibility
        {
            get => _activateStaircaseVisibility;
            protected set { _activateStaircaseVisibility = value; OnPropertyChanged(); }
        }

        public Visibility DeactivateStaircaseVisibility
        {
            get => _deactivateStaircaseVisibility;
            protected set { _deactivateStaircaseVisibility = value; OnPropertyChanged(); }
        }

        public Visibility SlaveTypeVisibility
        {
            get => _slaveTypeVisibility;
            protected set { _slaveTypeVisibility = value; OnPropertyChanged(); }
        }


        public byte ItemIndex { get; }
        public int DisplayedNumber { get; }
        public byte Channel { get; protected set; }
        public GroupOrDevice ItemType { get; }
        public string ItemTypeRendered { get; }
        public string UserFriendlyName { get; protected set; }
        public object? Function { get; protected set; }
        public Status SwitchStatus { get { return _switchStatus; } private set { _switchStatus = value; OnPropertyChanged(); } }

        public byte SensorValue
        {
            set => SensorValueRendered = value.RenderToPercents();
        }

        public byte BrightnessLevel
        {
            set
            {
                BrightnessLevelRendered = value.RenderToPercents();
                SwitchStatus = value > 0 ? Status.On : Status.Off;
                SwitchOnGroupVisibility = value == 0 ? Visibility.Visible : Visibility.Collapsed;
                SwitchOffGroupVisibility = value != 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        public byte DesiredBrightnessLevel { get { return _desiredBrightnessLevel; } set { _desiredBrightnessLevel = value; OnPropertyChanged(); } }
        public ICommand SetBrightnessLevel { get; }

        /// <summary>
        /// Virtual so subclasses can change how a status is taken in. The setter stores the value,
        /// renders its text and, when the parent allows toggling, chooses the buttons.
        /// </summary>
        public virtual AdditionalFunctionStatus AdditionalFunctionStatus
        {
            get { return _additionalFunctionStatus; }
            internal set
            {
                _additionalFunctionStatus = value; AdditionalFunctionStatusRendered = Render(value);
                if (Parent.CanToggleAdditionalFunction)
                {
                    // The activate button shows when a function is assigned and the status is
                    // anything but Active, Blinking included.
                    AdditionalFunctionActivateVisibility = AdditionalFunction != AdditionalFunction.None && (value != AdditionalFunctionStatus.Active || value == AdditionalFunctionStatus.Blinking) ? Visibility.Visible : Visibility.Collapsed;
                    // The deactivate button shows when a function is assigned and the status is
                    // neither Inactive nor Blinking, so Blinking shows only the activate button.
                    AdditionalFunctionDeactivateVisibility = AdditionalFunction != AdditionalFunction.None && value != AdditionalFunctionStatus.Inactive && value != AdditionalFunctionStatus.Blinking ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    // Without permission from the parent, both buttons stay hidden whatever the
                    // status.
                    AdditionalFunctionActivateVisibility = Visibility.Collapsed;
                    AdditionalFunctionDeactivateVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged();
            }
        }
        public AdditionalFunctionStatus StairFunctionStatus
        {
            get { return _stairFunctionStatus; }
            internal set
            {
                _stairFunctionStatus = value; StaircaseFunctionStatusRendered = RenderStaircaseFunction(value);
                // NotSupported and NotFound hide both staircase buttons. Any other status with
                // CanToggleStaircaseFunction false leaves both visibilities as they were.
                if (value == AdditionalFunctionStatus.NotSupported || value == AdditionalFunctionStatus.NotFound)
                {
                    ActivateStaircaseVisibility = Visibility.Collapsed;
                    DeactivateStaircaseVisibility = Visibility.Collapsed;
                }
                else if (Parent.CanToggleStaircaseFunction)
                {
                    // Activate is hidden while Active or Blinking. Deactivate is hidden only when
                    // Inactive, so Blinking shows only deactivate, the reverse of the
                    // additional-function buttons.
                    ActivateStaircaseVisibility = value == AdditionalFunctionStatus.Active || value == AdditionalFunctionStatus.Blinking  ? Visibility.Collapsed : Visibility.Visible;
                    DeactivateStaircaseVisibility = value == AdditionalFunctionStatus.Inactive ? Visibility.Collapsed : Visibility.Visible;
                }
                OnPropertyChanged();
            }
        }

        public string? StaircaseFunctionStatusRendered
        {
            get { return _staircaseFunctionRendered; }
            private set { _staircaseFunctionRendered = value; OnPropertyChanged(); }
        }
        public string? AdditionalFunctionStatusRendered
        {
            get { return _controlFunctionStatus; }
            protected set { _controlFunctionStatus = value; OnPropertyChanged(); }
        }

        public string? SensorValueRendered
        {
            get { return _sensorValueRendered; }
            private set { _sensorValueRendered = value; OnPropertyChanged(); }
        }

        public string? BrightnessLevelRendered
        {
            get { return _brightnessLevelRendered; }
            private set { _brightnessLevelRendered = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Unsupported or missing staircase functions show "-". Other statuses are looked up by
        /// enum name, and the enum name itself is used if the lookup throws.
        /// </summary>
        private string? RenderStaircaseFunction(AdditionalFunctionStatus status)
        {
            if (status == AdditionalFunctionStatus.NotSupported || status == AdditionalFunctionStatus.NotFound) return UnavailableText;
            try
            {
                return LocalizableStrings.Messages[status.ToString()].ToString();
            }
            catch (Exception)
            {
                return status.ToString();
            }
        }
        /// <summary>
        /// Shows "-" whenever no additional function is assigned, whatever the status. This is why
        /// AdditionalFunction has to be set first.
        /// </summary>
        private string? Render(AdditionalFunctionStatus status)
        {
            if (AdditionalFunction == AdditionalFunction.None) return UnavailableText;
            try
            {
                return LocalizableStrings.Messages[status.ToString()].ToString();
            }
            catch
            {
                return status.ToString();
            }
        }

        /// <summary>
        /// Called by SetBrightnessLevel with the parent's channel, this row's index and the desired
        /// level after FromPercents conversion; subclasses send the actual command.
        /// </summary>
        protected abstract void OnBrightnessSet(byte channel, byte itemIndex, byte value);

        public virtual void UpdateName(string name) { }

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so the setters above pass nothing.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
