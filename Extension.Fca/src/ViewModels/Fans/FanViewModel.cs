/*
 * The tab of one fan: its speed, which the user can switch on (the fan is locked at that speed)
 * or release back to automatic operation, and whether the fan is locked. Entering the tab starts
 * the cyclic read of the fan's state.
 */
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model.Configuration;
using lanleLor.GUI.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Fca.ViewModels.Fans
{
    public class FanViewModel : FcaChannelViewModelBase<FanChannelConfiguration, FcaFanData>
    {
        private Status _objectValueOverwritten;
        private byte _requiredSpeed;

        public FanViewModel(FanChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, device, helpDisplayer)
        {
            // The caption combines a letter from 'E'.Offset of the fan number with the localized
            // word for fan.
            Caption = $"{'E'.Offset(channelConfiguration.FanNumber)}: {LocalizableStrings.Messages["Fan"]}";
            // The speed can be edited from 0 to MaxSpeed and is refreshed only on button click.
            // Writing switches the fan on at that speed, cast to byte. Resetting releases the fan
            // to automatic operation. WriteAlwaysEnabled keeps the write enabled even when the
            // value is unchanged.
            Value = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                RefreshType = Refreshtype.OnlyOnButtonClick,
                Caption = LocalizableStrings.Messages["Speed"].ToString(),
                Range = new MinMax<int>(0, channelConfiguration.MaxSpeed),
                WriteValue = speed => device.SwitchOnSpeed(channelConfiguration.FanNumber, (byte)speed),
                ResetValue = () => device.ReleaseFan(channelConfiguration.FanNumber)
            }) {ValueViewModel = {WriteAlwaysEnabled = true}};
            // The device raises one event for all fans, so every fan tab receives every fan's
            // data.
            Device.FanDataEvent += FcaModelFanDataEvent;
        }

        private void FcaModelFanDataEvent(object sender, EventArgs<FcaFanData> e)
        {
            // Applies only the data for this tab's fan number.
            if (e.Data.FanNumber == ChannelConfiguration.FanNumber)
            {
                ApplyData(e.Data);
            }
        }

        public EditableIntOutputViewModel Value { get; }

        public Status ObjectValueOverwritten
        {
            get => _objectValueOverwritten;
            private set
            {
                _objectValueOverwritten = value;
                OnPropertyChanged(nameof(ObjectValueOverwritten));
            }
        }

        public byte RequiredSpeed
        {
            get => _requiredSpeed;
            private set
            {
                _requiredSpeed = value;
                OnPropertyChanged(nameof(RequiredSpeed));
            }
        }

        public override void OnEnter()
        {
            // Schedules only this fan's refresh; the data arrives through FanDataEvent.
            Device.ScheduleFanDataRefresh(ChannelConfiguration.FanNumber);
        }

        protected internal override void ApplyData(FcaFanData data)
        {
            // The current speed goes into the editable value, and the required speed is shown
            // separately.
            Value.SetValue((int)data.CurrentSpeed);
            RequiredSpeed = data.RequiredSpeed;
            // A locked fan is shown as a warning; otherwise the indicator is off.
            ObjectValueOverwritten = data.FanLocked ? Status.Warning : Status.Off;
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The speed can be written or released only in configuration mode.
            Value.IsEnabled = isConfigurationModeEnabled;
        }
    }
}
