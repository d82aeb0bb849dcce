/*
 * Common base for valve channel pages; the valve factory creates the concrete page for each valve
 * type. The constructor builds a 0..100 percent control value whose writes and resets go to the
 * device. It derives a channel caption and fixed status and visibility values from the
 * configuration, then subscribes to the device's valve data and channel priority events. Updates
 * for this channel flow into the two ApplyData overloads: valve data sets the displayed percentage
 * and the overwritten indicator, while priorities set the three safety priority indicators. Where
 * the overwritten indicator comes from depends on the device's application version.
 */
using System;
using System.Globalization;
using System.Windows;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;
using lanleLor.GUI.ViewModels;
using lanleLor.Utils;
using Status = lanleLor.Base.Status;
using ValueViewModelBase = lanleLor.GUI.ViewModels.ValueViewModelBase;

namespace lanleLor.Fca.ViewModels.Valves
{
    /// <summary>
    ///     This is a view model of the page with the Valve configuration and behavior (demand value). This ViewModel will be
    ///     used for 3-point and 010-Volt valves.
    /// </summary>
    public abstract class ValveViewModel : FcaChannelViewModelBase<FcaValveDeviceChannelConfiguration, FcaValveData>,
        IViewModelWithControlValue
    {
        private Status _safetyPriority1IsActive;
        private Status _safetyPriority2IsActive;
        private Status _safetyPriority3IsActive;
        private Status _objectValueOverwritten;
        /// <summary>
        /// Overwritten status tracked locally from this page's own writes and resets; ApplyData
        /// shows it instead of the reported flag when the device application version is below 1.1.
        /// </summary>
        private Status _objectValueOverwrittenFixForVersionsBefore11;

        protected internal ValveViewModel(FcaValveDeviceChannelConfiguration channelConfiguration, IFcaDevice device,
            string caption, IHelpDisplayer helpDisplayer) : base(channelConfiguration, device, helpDisplayer)
        {
            Value = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                RefreshType = Refreshtype.OnlyOnButtonClick,
                Range = new MinMax<int>(0, 100),
                Caption = caption,
                WriteValue = newControlValue =>
                {
                    // The 0..100 range lets the percentage fit a byte before FromPercents converts
                    // it; only the field is set here, so the visible indicator changes at the next
                    // valve data update.
                    device.SetValveValue(ChannelConfiguration.ChannelNumber, ((byte)newControlValue).FromPercents());
                    _objectValueOverwrittenFixForVersionsBefore11 = Status.Warning;
                },
                ResetValue = () =>
                {
                    // A reset clears the local overwritten flag, which again becomes visible only
                    // at the next valve data update.
                    device.ResetValveValue(ChannelConfiguration.ChannelNumber);
                    _objectValueOverwrittenFixForVersionsBefore11 = Status.Off;
                },
                Unit = "%"
            }) {ValueViewModel = {WriteAlwaysEnabled = true}};
            // The caption starts with a character derived from the channel number; the two 3-point
            // types also append the character for the next channel number, so channel n shows the
            // characters for n and n + 1.
            var channelCharacter = 'A'.Offset(channelConfiguration.ChannelNumber).ToString(CultureInfo.InvariantCulture);
            if (channelConfiguration.ChannelType == ValveDeviceType.Valve3PointCloseSave ||
                channelConfiguration.ChannelType == ValveDeviceType.Valve3PointOpenMaster)
            {
                channelCharacter += 'A'.Offset(channelConfiguration.ChannelNumber + 1).ToString(CultureInfo.InvariantCulture);
            }
            Caption = channelCharacter + ": " + caption;
            SecurityFeatureUnlocked = channelConfiguration.SecurityFeatureUnlocked.ToStatus();
            // The safety priority rows are shown only when the security feature is unlocked.
            SafetyPriorityVisibility = SecurityFeatureUnlocked == Status.On
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Each priority type's enum name is used as its localization key, and its row is
            // hidden when the type is ValveIsPutIntoDefinedCondition; the same pattern repeats for
            // priorities 2 and 3.
            SafetyPriority1 = LocalizableStrings.Messages[channelConfiguration.TypeOfPriority1.ToString()].ToString();
            SafetyPriority1Visibility = channelConfiguration.TypeOfPriority1 !=
                                        TypeOfPriority.ValveIsPutIntoDefinedCondition
                ? Visibility.Visible
                : Visibility.Collapsed;
            ComObjValueForPriority1 = channelConfiguration.ComObjValueForPriority1.ToStatus();

            SafetyPriority2 = LocalizableStrings.Messages[channelConfiguration.TypeOfPriority2.ToString()].ToString();
            SafetyPriority2Visibility = channelConfiguration.TypeOfPriority2 !=
                                        TypeOfPriority.ValveIsPutIntoDefinedCondition
                ? Visibility.Visible
                : Visibility.Collapsed;

            ComObjValueForPriority2 = channelConfiguration.ComObjValueForPriority2.ToStatus();

            SafetyPriority3 = LocalizableStrings.Messages[channelConfiguration.TypeOfPriority3.ToString()].ToString();
            SafetyPriority3Visibility = channelConfiguration.TypeOfPriority3 !=
                                        TypeOfPriority.ValveIsPutIntoDefinedCondition
                ? Visibility.Visible
                : Visibility.Collapsed;

            ComObjValueForPriority3 = channelConfiguration.ComObjValueForPriority3.ToStatus();

            CharacteristicCurveAdjustment = channelConfiguration.CharacteristicCurveActive.ToStatus();

            // The heating or cooling setting is likewise shown through its enum name used as a
            // localization key.
            HeatingOrCooling = LocalizableStrings.Messages[channelConfiguration.HeatingOrCooling.ToString()].ToString();

            Purge = channelConfiguration.Purge.ToStatus();

            ActivateMonitoringControlValues = channelConfiguration.ActivateMonitoringControlValues.ToStatus();

            // Both events carry data for any channel; each handler applies only updates for this
            // channel number.
            Device.ValveChannelDataUpdatedEvent += FcaModelValveChannelDataUpdatedEvent;
            Device.ChannelPrioritiesUpdatedEvent += FcaModelChannelPrioritiesUpdatedEvent;
        }

        private void FcaModelChannelPrioritiesUpdatedEvent(object sender, EventArgs<ChannelPriorities> e)
        {
            if (e.Data.Channel == ChannelConfiguration.ChannelNumber)
            {
                ApplyData(e.Data);
            }
        }

        private void FcaModelValveChannelDataUpdatedEvent(object sender, EventArgs<FcaValveData> e)
        {
            if (e.Data.Channel == ChannelConfiguration.ChannelNumber)
            {
                ApplyData(e.Data);
            }
        }

        public EditableIntOutputViewModel Value { get; }

        public Status ObjectValueOverwritten
        {
            get => _objectValueOverwritten;
            // The private setter means only ApplyData changes this indicator, and every change
            // notifies the view.
            private set
            {
                _objectValueOverwritten = value;
                OnPropertyChanged(nameof(ObjectValueOverwritten));
            }
        }

        public Status ActivateMonitoringControlValues { get; }

        public Status SecurityFeatureUnlocked { get; }

        public Visibility SafetyPriorityVisibility { get; }

        public string SafetyPriority1 { get; }

        public Visibility SafetyPriority1Visibility { get; }

        public Status SafetyPriority1IsActive
        {
            get => _safetyPriority1IsActive;
            set
            {
                _safetyPriority1IsActive = value;
                OnPropertyChanged(nameof(SafetyPriority1IsActive));
            }
        }

        public Status ComObjValueForPriority1 { get; }

        public string SafetyPriority2 { get; }

        public Visibility SafetyPriority2Visibility { get; }

        public Status SafetyPriority2IsActive
        {
            get => _safetyPriority2IsActive;
            set
            {
                _safetyPriority2IsActive = value;
                OnPropertyChanged(nameof(SafetyPriority2IsActive));
            }
        }

        public Status ComObjValueForPriority2 { get; }

        public string SafetyPriority3 { get; }

        public Visibility SafetyPriority3Visibility { get; }

        public Status SafetyPriority3IsActive
        {
            get => _safetyPriority3IsActive;
            set
            {
                _safetyPriority3IsActive = value;
                OnPropertyChanged(nameof(SafetyPriority3IsActive));
            }
        }

        public Status ComObjValueForPriority3 { get; }

        public Status Purge { get; }

        public Status CharacteristicCurveAdjustment { get; }

        public string HeatingOrCooling { get; }


        protected internal override void ApplyData(FcaValveData data)
        {
            // The raw control value is converted to a percentage to fit the 0..100 range of the
            // displayed value.
            var percents = data.ControlValue.ToPercents();
            Value.SetValue(percents);

            // System.Version comparison: an application version such as 1.0 or 1.0.5 is below 1.1
            // and uses the locally tracked flag, while 1.1 and later use the flag reported in the
            // data.
            if (Device.ApplicationVersion < new System.Version("1.1"))
            {
                ObjectValueOverwritten = _objectValueOverwrittenFixForVersionsBefore11;
            }
            else
            {
                // A reported overwrite shows as Warning, otherwise Off.
                ObjectValueOverwritten = data.ObjectValueOverwritten == AnalogNoYes.Yes ? Status.Warning : Status.Off;
            }
        }

        internal void ApplyData(ChannelPriorities channelPriorities)
        {
            // An active safety priority shows as Error and an inactive one as Off.
            SafetyPriority1IsActive = channelPriorities.Priority1 ? Status.Error : Status.Off;
            SafetyPriority2IsActive = channelPriorities.Priority2 ? Status.Error : Status.Off;
            SafetyPriority3IsActive = channelPriorities.Priority3 ? Status.Error : Status.Off;
        }

        public override void OnEnter()
        {
            // The fresh valve data arrives later through the valve data event and is applied by
            // the handler.
            Device.ScheduleValveDataRefresh(ChannelConfiguration.ChannelNumber);
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The control value can be edited only while configuration mode is on.
            Value.IsEnabled = isConfigurationModeEnabled;
        }
    }
}
