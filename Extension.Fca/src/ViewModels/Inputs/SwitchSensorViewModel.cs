/*
 * Drives the page for a switch sensor binary input channel. The constructor derives fixed display
 * values from the channel configuration and builds an editable 0/1 switch value whose writes and
 * resets go to the device for this channel. It then subscribes to the device's binary input update
 * event, so updates for this channel flow into ApplyData, which sets the displayed switch state
 * and the overwritten indicator. OnEnter requests a fresh reading and shows the help page, and
 * SetConfigurationMode controls whether the switch value can be edited.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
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

namespace lanleLor.Fca.ViewModels.Inputs
{

    public class SwitchSensorViewModel : FcaChannelViewModelBase<FcaBinaryInputChannelConfiguration, FcaBinaryInputData>
    {
        /// <summary>
        /// Backing fields for the change-notifying status properties below.
        /// </summary>
        private Status _switch1Status;
        private Status _switch2Status;
        private Status _switch3Status;
        private Status _switchValueOverwritten;

        [SuppressMessage("Style", "AV1561:Signature contains too many parameters", Justification = "<Ausstehend>")]
        public SwitchSensorViewModel(FcaBinaryInputChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, device, helpDisplayer)
        {
            Caption = LocalizableStrings.Messages["SwitchSensor"].ToString();
            // Created in the constructor so the page has its control before the first update
            // arrives; the write and reset delegates address this channel's number.
            SwitchValue = CreateSwitchValueOutputViewModel(device);

            // Each communication object unlocked in the configuration shows as On, any other as
            // Off.
            Switch1Status = channelConfiguration.ComObjSwitch1Unlocked ? Status.On : Status.Off;
            Switch2Status = channelConfiguration.ComObjSwitch2Unlocked ? Status.On : Status.Off;
            Switch3Status = channelConfiguration.ComObjSwitch3Unlocked ? Status.On : Status.Off;

            InternalConnection1 = channelConfiguration.InternalWiringForSwitch1.GetStatus();
            InternalConnection2 = channelConfiguration.InternalWiringForSwitch2.GetStatus();
            InternalConnection3 = channelConfiguration.InternalWiringForSwitch3.GetStatus();

            // A wiring line is visible only when its internal connection status is On; the
            // rendered wiring text below is produced in either case.
            InternalWiringForSwitch1Visibility = InternalConnection1 == Status.On ? Visibility.Visible : Visibility.Collapsed;
            InternalWiringForSwitch2Visibility = InternalConnection2 == Status.On ? Visibility.Visible : Visibility.Collapsed;
            InternalWiringForSwitch3Visibility = InternalConnection3 == Status.On ? Visibility.Visible : Visibility.Collapsed;

            InternalWiringForSwitch1 = channelConfiguration.InternalWiringForSwitch1.Render();
            InternalWiringForSwitch2 = channelConfiguration.InternalWiringForSwitch2.Render();
            InternalWiringForSwitch3 = channelConfiguration.InternalWiringForSwitch3.Render();

            CyclicSending = channelConfiguration.CyclicSending.ToStatus();

            // Subscribed last, after every display value is set, so an update applied by the
            // handler finds the view model fully initialised.
            Device.BinaryInputChannelDataUpdatedEvent += ModelBinaryInputChannelDataUpdatedEvent;
        }


        private void ModelBinaryInputChannelDataUpdatedEvent(object sender, EventArgs<FcaBinaryInputData> e)
        {
            // The event carries data for any binary input channel, so only data whose channel
            // matches this configuration is applied.
            if (e.Data.Channel == ChannelConfiguration.ChannelNumber)
            {
                ApplyData(e.Data);
            }
        }

        public EditableIntOutputViewModel SwitchValue { get; }

        public Status SwitchValueOverwritten 
        {
            get => _switchValueOverwritten;
            set
            {
                _switchValueOverwritten = value;
                OnPropertyChanged(nameof(SwitchValueOverwritten));
            }
        }

        public Status Switch1Status 
        {
            get => _switch1Status;
            set
            {
                _switch1Status = value;
                OnPropertyChanged(nameof(Switch1Status));
            }
        }

        public Status Switch3Status 
        {
            get => _switch3Status;
            set
            {
                _switch3Status = value;
                OnPropertyChanged(nameof(Switch3Status));
            }
        }

        public Status Switch2Status 
        {
            get => _switch2Status;
            set
            {
                _switch2Status = value;
                OnPropertyChanged(nameof(Switch2Status));
            }
        }

        public Status InternalConnection1 { get; }

        public Status InternalConnection2 { get; }

        public Status InternalConnection3 { get; }

        public Visibility InternalWiringForSwitch1Visibility { get; }

        public Visibility InternalWiringForSwitch2Visibility { get; }

        public Visibility InternalWiringForSwitch3Visibility { get; }

        public string InternalWiringForSwitch1 { get; }
        public string InternalWiringForSwitch2 { get; }
        public string InternalWiringForSwitch3 { get; }

        public Status CyclicSending { get; }

        public override void OnEnter()
        {
            // The fresh reading arrives later through the update event; the help file name is
            // passed with its {0} placeholder still in it.
            Device.ScheduleBinaryInputDataRefresh(ChannelConfiguration.ChannelNumber);
            HelpDisplayer.DisplayHelp(
                HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpSwitchSensor_{0}.html"));
        }

        protected internal override void ApplyData(FcaBinaryInputData data)
        {
            // An Open state maps to 1 and any other state to 0, matching the 0..1 range of the
            // switch value.
            var switchState = data.StateOfChannel == FcaBinaryInputState.Open ? 1 : 0;
            SwitchValue.SetValue(switchState);
            // An overwritten input signal is flagged as Warning, otherwise Off.
            SwitchValueOverwritten = data.InputSingalOverwritten == AnalogNoYes.Yes ? Status.Warning : Status.Off;
        }

        [SuppressMessage("Style", "AV1115:Enforce naming for local variables", Justification = "Not stylable")]
        private EditableIntOutputViewModel CreateSwitchValueOutputViewModel(IAnalogDevice device)
        {
            // The 0..1 range keeps written values within a byte, so the cast in WriteValue cannot
            // truncate; a reset asks the device to reset this channel's binary input value.
            var switchValue = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                Range = new MinMax<int>(0, 1),
                Caption = LocalizableStrings.Messages["Switch"].ToString(),
                RefreshType = Refreshtype.OnlyOnButtonClick,
                WriteValue = val => device.SetBinaryInputValue(ChannelConfiguration.ChannelNumber, (byte)val),
                ResetValue = () => device.ResetBinaryInputValue(ChannelConfiguration.ChannelNumber),
            }) {ValueViewModel = {WriteAlwaysEnabled = true}};
            return switchValue;
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The switch value can be edited only while configuration mode is on; turning the mode
            // off disables it again.
            SwitchValue.IsEnabled = isConfigurationModeEnabled;
        }

    }
}
