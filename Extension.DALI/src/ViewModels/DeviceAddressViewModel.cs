/*
 * Represents one DALI ballast address on one output channel as a selectable tile, holding its
 * lamp, monitoring, emergency, colour and slave-mode state. The constructor reads this address's
 * ETS slave configuration from the device and subscribes to the device's colour-configuration
 * event so that flag is read again later. Setters raise change notification for themselves and for
 * the warning properties computed from them, since those are evaluated on every read. The three
 * warning checks compare ETS configuration with observed state and are muted while the lamp status
 * shows erratic illumination or emergency operation; HasWarnings combines them. Selection,
 * grouping and tooltip work is handed to Manager.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model.Configuration;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Logger;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Utils;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Extension.DALI.ViewModels
{
    public class DeviceAddressViewModel : TileViewModel
    {
        private bool _isDragSource;
        private bool _isMonitored;
        /// <summary>
        /// Null means no monitoring request has been made yet; IsMonitored uses this to seed the
        /// request once.
        /// </summary>
        private bool? _monitoringDemand;
        private bool _hasEmergencyLight;
        private Visibility _hasFramingErrorsVisibility = Visibility.Hidden;
        private bool _hasFramingErrors;
        private bool _isColorControlCapable;
        public Visibility RuntimeColorControlIndicatorVisiblity { get; protected internal set; } = Visibility.Collapsed;
        public Visibility IsLegend { get; protected set; } = Visibility.Collapsed;
        private bool _configuredInEtsToBeColorDevice;

        private Visibility _etsColorControlIndicatorVisibility = Visibility.Hidden;
        private EmergencyConfiguration _emergencyConfiguration;
        private SlaveMode _slaveModeConfiguration;
        private SlaveMode _slaveModeState;
        private readonly IDaliDevice _daliDevice;
        private string _slaveModeConfigurationRendered;
        private string _slaveModeStateRendered;

        public DeviceAddressViewModel(byte id, IDaliDevice daliDevice, AddressesAndGroupsViewModel addressesAndGroups, bool readNameOnDemand) : base(id, addressesAndGroups, readNameOnDemand, GroupOrDevice.Device)
        {
            _daliDevice = daliDevice;
            ReadNameOnDemand = readNameOnDemand;
            // Starting with erratic illumination makes every warning check return false and Name
            // show "-" until a real lamp status arrives.
            LampStatus = LampStatus.LampStatusErraticIllumination;
            IsEmergencyLightFullySupported = true;
            // Reads the per-address slave configuration of this channel at index id; the event
            // handler below repeats the same lookup to refresh the flag.
            ConfiguredInEtsToBeColorDevice = daliDevice.Outputs.ElementAt(addressesAndGroups.Channel).SlavesConfigurations.ElementAt(id).ColorControlEnabledInEts;
            // The lambda reads _monitoringDemand when the command runs, not when it is built, so
            // it sends the latest request; an unset request is sent as false.
            SetBallastMonitoring = new DelegateBasedCommand(() => daliDevice.ToggleMonitoringForSingleBallast(addressesAndGroups.Channel, id, _monitoringDemand ?? false));
            daliDevice.ColorConfiguredBallastsRead += this.DaliDeviceColorConfiguredBallastsRead;
            IndividualMonitoringVisibility = daliDevice.Capabilities.HasIndividualBallastMonitoring ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DaliDeviceColorConfiguredBallastsRead(object sender, Response e)
        {
            // Responses for other output channels are ignored, so only tiles of the channel that
            // was read refresh their flag.
            if (e.Channel != Manager.Channel)
            {
                return;
            }

            ConfiguredInEtsToBeColorDevice = this._daliDevice.Outputs.ElementAt(Manager.Channel).SlavesConfigurations.ElementAt(Id).ColorControlEnabledInEts;
        }

        public bool IsEmergencyLightFullySupported { get; }

        public bool ConfiguredInEtsToBeColorDevice
        {
            get => _configuredInEtsToBeColorDevice;
            // There is no equality check, so every assignment notifies and also refreshes the two
            // warning properties that depend on colour configuration.
            private set
            {
                _configuredInEtsToBeColorDevice = value;
                OnPropertyChanged(nameof(ConfiguredInEtsToBeColorDevice));
                OnPropertyChanged(nameof(IsInInproperStateDueToColorMisconfiguration));
                OnPropertyChanged(nameof(HasWarnings));
                // The constructor always assigns this property, so the Hidden default of the
                // backing field is replaced by Visible or Collapsed at construction.
                EtsColorControlIndicatorVisibility = ConfiguredInEtsToBeColorDevice ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility EtsColorControlIndicatorVisibility
        {
            get => _etsColorControlIndicatorVisibility;
            protected internal set
            {
                _etsColorControlIndicatorVisibility = value; OnPropertyChanged(nameof(EtsColorControlIndicatorVisibility));
            }
        }

        public EmergencyConfiguration EmergencyConfiguration
        {
            get => _emergencyConfiguration;
            set
            {
                _emergencyConfiguration = value;
                OnPropertyChanged(nameof(EmergencyConfiguration));
                OnPropertyChanged(nameof(HasWarnings));
                OnPropertyChanged(nameof(IsInInproperStateDueToGroupAssignmentAndEtsConfiguration));
                OnPropertyChanged(nameof(IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration));
            }
        }
        public Visibility IndividualMonitoringVisibility { get; private set; }

        /// <summary>
        /// IsEmergencyLightFullySupported is get-only and set to true in the constructor, so this
        /// evaluates to false.
        /// </summary>
        public bool ShowExclamationMark => HasEmergencyLight && !IsEmergencyLightFullySupported;

        public bool IsDragSource
        {
            get => _isDragSource;
            set
            {
                if (_isDragSource == value)
                {
                    return;
                }

                _isDragSource = value;
                OnPropertyChanged(nameof(IsDragSource));
            }
        }

        public bool IsMonitored
        {
            get => _isMonitored;
            set
            {
                if (_isMonitored == value)
                {
                    return;
                }

                _isMonitored = value;
                // The first reported monitoring state becomes the initial request; after that the
                // request is kept apart from it. Example: IsMonitored set true → MonitoringDemand
                // true; IsMonitored later set false → MonitoringDemand stays true.
                if (_monitoringDemand == null)
                {
                    MonitoringDemand = value;
                }
                OnPropertyChanged(nameof(IsMonitored));
            }
        }

        public bool MonitoringDemand
        {
            get => _monitoringDemand ?? false;
            set
            {
                // Comparing bool? with bool treats null as different from false, so the first
                // assignment of false is stored and notified.
                if (_monitoringDemand == value)
                {
                    return;
                }

                _monitoringDemand = value;
                OnPropertyChanged(nameof(MonitoringDemand));
            }
        }

        public ICommand SetBallastMonitoring { get; }

        public bool HasEmergencyLight
        {
            get => _hasEmergencyLight;
            set
            {
                if (_hasEmergencyLight == value)
                {
                    return;
                }

                _hasEmergencyLight = value;
                OnPropertyChanged(nameof(HasEmergencyLight));
                OnPropertyChanged(nameof(ShowExclamationMark));
                OnPropertyChanged(nameof(IsInInproperStateDueToGroupAssignmentAndEtsConfiguration));
                OnPropertyChanged(nameof(IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration));
                OnPropertyChanged(nameof(HasWarnings));
            }
        }

        public Visibility HasFramingErrorsVisibility
        {
            get { return _hasFramingErrorsVisibility; }
            private set
            {
                _hasFramingErrorsVisibility = value;
                OnPropertyChanged(nameof(HasFramingErrorsVisibility));
            }
        }

        public bool HasFramingErrors
        {
            get => _hasFramingErrors;
            set
            {
                // No equality check and no notification for HasFramingErrors itself; only
                // HasFramingErrorsVisibility raises a change.
                _hasFramingErrors = value;
                HasFramingErrorsVisibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string SlaveModeConfigurationRendered
        {
            get => _slaveModeConfigurationRendered;
            private set
            {
                _slaveModeConfigurationRendered = value;
                OnPropertyChanged(nameof(SlaveModeConfigurationRendered));
            }
        }

        public bool IsColorControlCapable
        {
            get => _isColorControlCapable;
            set
            {
                _isColorControlCapable = value;
                // Uses Hidden rather than Collapsed for false, so once assigned the indicator
                // keeps its layout space; before the first assignment it stays Collapsed.
                RuntimeColorControlIndicatorVisiblity = value ? Visibility.Visible : Visibility.Hidden;
                OnPropertyChanged(nameof(IsColorControlCapable));
                OnPropertyChanged(nameof(RuntimeColorControlIndicatorVisiblity));
                OnPropertyChanged(nameof(HasWarnings));
            }
        }

        // How the device is set up in ETS
        public SlaveMode SlaveModeConfiguration
        {
            get => _slaveModeConfiguration;
            set
            {
                _slaveModeConfiguration = value;
                // The configuration field is written before SlaveModeState is set, because the
                // SlaveModeState setter ignores values while the configuration is Undefined. The
                // state is derived from group membership: in any group → AddressSensor, otherwise
                // AddressMaster.
                SlaveModeConfigurationRendered = value.Render();
                SlaveModeState = Manager.BallastIsInAnyGroup(this) ? SlaveMode.AddressSensor : SlaveMode.AddressMaster;
                OnPropertyChanged(nameof(SlaveModeConfiguration));
                OnPropertyChanged(nameof(HasWarnings));
                OnPropertyChanged(nameof(IsInInproperStateDueToGroupAssignmentAndEtsConfiguration));
                OnPropertyChanged(nameof(IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration));
            }
        }

        /// <summary>
        /// True when the ballast belongs to a group while ETS configures it as AddressMaster.
        /// </summary>
        public bool IsInSlaveModeAndIsAssignedToGroup => Manager.BallastIsInAnyGroup(this) && 
                                                         this.SlaveModeConfiguration == SlaveMode.AddressMaster;

        public bool IsInInproperStateDueToGroupAssignmentAndEtsConfiguration
        {
            get
            {
                // Without an ETS slave-mode configuration there is nothing to compare, so no
                // warning is raised.
                if (SlaveModeConfiguration == SlaveMode.Undefined)
                {
                    return false;
                }

                if (LampStatus == LampStatus.LampStatusErraticIllumination
                    || LampStatus == LampStatus.EmergencyOperationModeInUse
                    || LampStatus == LampStatus.ExtendedEmergencyOperationModeInUse)
                {
                    return false;
                }

                // A ballast assigned to emergency that actually has an emergency light is exempt
                // from the group check.
                if (EmergencyConfiguration == EmergencyConfiguration.AssignedToEmergency 
                    && HasEmergencyLight)
                {
                    return false;
                }

                bool isInAnyGroup = Manager.BallastIsInAnyGroup(this);
                // Example: configured AddressSensor, in no group, normal lamp status,
                // IgnoreEmergency → true.
                if ((SlaveModeConfiguration == SlaveMode.AddressMaster && isInAnyGroup) || //if this ballast is in any group and is configured as master
                    (SlaveModeConfiguration == SlaveMode.AddressSensor && !isInAnyGroup)) //if this ballast isn't in any group and is configured as sensor
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration
        {
            get
            {
                if (LampStatus == LampStatus.LampStatusErraticIllumination
                    || LampStatus == LampStatus.EmergencyOperationModeInUse
                    || LampStatus == LampStatus.ExtendedEmergencyOperationModeInUse)
                {
                    return false;
                }

                // Flags a mismatch in either direction between the emergency configuration and
                // whether an emergency light is present.
                if (EmergencyConfiguration == EmergencyConfiguration.AssignedToEmergency && !HasEmergencyLight)
                {
                    return true;
                }

                if (this.EmergencyConfiguration == EmergencyConfiguration.IgnoreEmergency && HasEmergencyLight)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsInInproperStateDueToColorMisconfiguration
        {
            get
            {
                if (LampStatus == LampStatus.LampStatusErraticIllumination
                    || LampStatus == LampStatus.EmergencyOperationModeInUse
                    || LampStatus == LampStatus.ExtendedEmergencyOperationModeInUse)
                {
                    return false;
                }

                // Parses as (!Configured) == Capable, so it is true when the two values differ.
                // Example: configured true, capable false → false == false → true; both true →
                // false == true → false.
                return !ConfiguredInEtsToBeColorDevice == IsColorControlCapable;
            }
        }

        public override bool HasWarnings
        {
            get
            {
                if (LampStatus == LampStatus.LampStatusErraticIllumination
                    || LampStatus == LampStatus.EmergencyOperationModeInUse
                    || LampStatus == LampStatus.ExtendedEmergencyOperationModeInUse)
                {
                    return false;
                }

                // This early return also mutes the emergency and colour checks below for a ballast
                // assigned to emergency that has an emergency light.
                if (EmergencyConfiguration == EmergencyConfiguration.AssignedToEmergency 
                    && HasEmergencyLight)
                {
                    return false;
                }

                if (IsInInproperStateDueToGroupAssignmentAndEtsConfiguration)
                {
                    return true;
                }

                if (IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration)
                {
                    return true;
                }

                if (IsInInproperStateDueToColorMisconfiguration)
                {
                    return true;
                }

                return false;
            }
        }

        public string SlaveModeStateRendered
        {
            get
            {
                // The stored text is kept but hidden while the configuration is Undefined,
                // matching the setter, which ignores updates in that case.
                if (SlaveModeConfiguration == SlaveMode.Undefined)
                {
                    return string.Empty;
                }

                return _slaveModeStateRendered;
            }
            private set
            {
                _slaveModeStateRendered = value;
                OnPropertyChanged(nameof(SlaveModeStateRendered));
            }
        }

        public SlaveMode SlaveModeState
        {
            get => _slaveModeState;
            internal set
            {
                // Ignored while the configuration is Undefined, so the state and its rendered text
                // keep their previous values.
                if (SlaveModeConfiguration == SlaveMode.Undefined)
                {
                    return;
                }

                _slaveModeState = value;
                SlaveModeStateRendered = value.Render();
                OnPropertyChanged(nameof(SlaveModeState));
                OnPropertyChanged(nameof(HasWarnings));
                OnPropertyChanged(nameof(IsInInproperStateDueToGroupAssignmentAndEtsConfiguration));
                OnPropertyChanged(nameof(IsInInpropertStateDueToEmergencyLightPresenceAndConfiguration));
            }
        }
        public override void SelectOnMouseEnter()
        {
            Manager.SelectGroupsOnMouseEnter(this);
            // The tooltip is built later at Background priority on the current thread's
            // dispatcher, after the group selection has been applied. It then reads the group
            // count, brightness and on/off state as they are at that moment.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                ToolTip = DaliToolTip.CreateForAddress(this, Manager.GetGroupsCount(this), Manager.GetBrightness(this), OnOffStatus == OnOffStatus.On);
            }),
            DispatcherPriority.Background);
        }

        public override void DeselectOnMouseLeave() => Manager.DeselectGroupsOnMouseLeave();

        public override void SelectOnClick()
        {
            Manager.SelectAddressOnClick(this);
            this.SetAsCurrent();
        }

        public override void AddRemove(MouseEventArgs e)
        {
            this.AddRemove();
            // Marking the routed mouse event as handled stops it from reaching other handlers.
            e.Handled = true;
        }

        public override void AddRemove()
        {
            Manager.AddRemoveAddressToGroup(this, true);
            // Adding to or removing from a group changes the group/ETS check, so warnings are
            // refreshed here.
            OnPropertyChanged(nameof(HasWarnings));
        }

        public override void SetCurrentSelectedTile(bool value)
        {
            Manager.SetCurrentSelectedAddress(this, value);
        }

        protected override string GetCaption()
        {
            // Ids start at 0 and captions at 1: address 0 shows "1", address 63 shows "64"; the
            // invariant culture keeps the digits independent of locale.
            return (Id + 1).ToString(CultureInfo.InvariantCulture);
        }

        public override string Name
        {
            get
            {
                // A stored name always wins; without one the result depends on lamp status and
                // ReadNameOnDemand.
                if (this._name != null)
                {
                    return this._name;
                }

                if (LampStatus == LampStatus.LampStatusErraticIllumination)
                {
                    return "-";
                }
                else if (ReadNameOnDemand)
                {
                    // While the device returns null, the localized "ReadingName" text is shown in
                    // its place.
                    return this._daliDevice.GetName(Manager.Channel, (byte)Id, this.Type, false, false) 
                           ?? LocalizableStrings.Messages["ReadingName"].ToString();
                }

                // Reached only when _name is null and names are not read on demand, so this
                // returns null.
                return this._name;
            }

            set
            {
                _name = value; OnPropertyChanged(nameof(DeviceAddressViewModel.Name));
            }
        }

        public void SetAsCurrent()
        {
            // Outside configuration mode a click selects groups through Manager but does not make
            // this the current tile.
            if (!Manager.IsConfigurationMode)
            {
                return;
            }
            
            // The mouse-over tile is set before the selected flag is passed to Manager.
            Manager.CurrentMouseOverTile = this;
            SetCurrentSelectedTile(true);
        }

        /// <summary>
        /// Adds the monitored state to the base text to help with diagnostics.
        /// </summary>
        public override string ToString() => base.ToString() + " IsMonitored: " + IsMonitored;
    }
}
