/*
 * Drives the page for one switching output of the device. The constructor builds a 0/1 editable
 * value whose writes become open or close contact commands depending on whether the output is
 * normally opened, and whose reset releases the output. It subscribes to the device's output
 * update event and, for updates with this output's number, shows the reported position and whether
 * the output is locked. The public command methods forward lock, release, open, close and toggle
 * requests to the device for the view model passed to them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;
using lanleLor.GUI.ViewModels;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Utils;
using Status = lanleLor.Base.Status;

namespace lanleLor.Fca.ViewModels.Outputs
{
    public class OutputViewModel : FcaChannelViewModelBase<OutputChannelConfiguration, FcaOutputData>
    {
        private Status _objectValueOverwritten;
        /// <summary>
        /// Output number taken from the configuration, used to address device commands and to
        /// filter update events; it is assigned after Value is built, which works because the write
        /// and reset lambdas read it only when invoked.
        /// </summary>
        private readonly byte _outputNumber;
        private Status _staircaseLightingStatus;

        [SuppressMessage("Usage", "AV1501:Member or local function contains too many statements",
            Justification = "<Pending>")]
        public OutputViewModel(OutputChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, device, helpDisplayer)
        {
            Value = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                RefreshType = Refreshtype.OnlyOnButtonClick,
                Caption = LocalizableStrings.Messages["Output"].ToString(),
                Range = new MinMax<int>(0, 1),
                WriteValue = val =>
                {
                    // Value 0 opens a normally-opened contact and closes any other; value 1 does
                    // the reverse, e.g. 1 on an output that is not normally opened calls
                    // OpenContact; any other value sends nothing.
                    if (val == 0)
                    {
                        if (channelConfiguration.ReactionOfOutput == ReactionOfOutput.NormallyOpened)
                        {
                            device.OpenContact(_outputNumber);
                        }
                        else
                        {
                            device.CloseContact(_outputNumber);
                        }
                    }
                    else if (val == 1)
                    {
                        if (channelConfiguration.ReactionOfOutput == ReactionOfOutput.NormallyOpened)
                        {
                            device.CloseContact(_outputNumber);
                        }
                        else
                        {
                            device.OpenContact(_outputNumber);
                        }
                    }
                },
                ResetValue = () => device.ReleaseOutput(_outputNumber)
            }) {ValueViewModel = {WriteAlwaysEnabled = true}};
            _outputNumber = channelConfiguration.OutputNumber;
            // The caption starts with a character derived from the output number by the Offset
            // helper.
            Caption =
                $"{'E'.Offset(channelConfiguration.OutputNumber)}: {LocalizableStrings.Messages["Output"]}";
            // The value caption ends with the Open message for a normally-opened output and with
            // the Close message otherwise.
            Value.Caption = $"{LocalizableStrings.Messages["Output"]}" +
                            $" {AnalogDevice.Localization.LocalizableStrings.Messages["Contact"]}" +
                            $" {(channelConfiguration.ReactionOfOutput == ReactionOfOutput.NormallyOpened ? LocalizableStrings.Messages["Open"] : LocalizableStrings.Messages["Close"])}";
            Device.OutputChannelDataUpdatedEvent += FcaModelOutputChannelDataUpdatedEvent;
            // The staircase lighting indicator is set once here from whether the time function is
            // active.
            StaircaseLightingStatus =
                channelConfiguration.TimeFunctionIsActive ? Status.On : Status.Off;
        }

        private void FcaModelOutputChannelDataUpdatedEvent(object sender, EventArgs<FcaOutputData> e)
        {
            // The event carries data for any output, so only data with this output's number is
            // applied.
            if (e.Data.ChannelNumber == _outputNumber)
            {
                ApplyData(e.Data);
            }
        }

        public EditableIntOutputViewModel Value { get; }

        public Status ObjectValueOverwritten
        {
            get => _objectValueOverwritten;
            set
            {
                _objectValueOverwritten = value;
                OnPropertyChanged(nameof(ObjectValueOverwritten));
            }
        }

        public Status StaircaseLightingStatus
        {
            get => _staircaseLightingStatus;
            set
            {
                _staircaseLightingStatus = value;
                OnPropertyChanged(nameof(StaircaseLightingStatus));
            }
        }

        #region Methods

        /// <summary>
        /// These commands act on the output of the view model passed in, which need not be this
        /// one.
        /// </summary>
        public void LockOutput(OutputViewModel viewModel)
        {
            Device.LockOutput(viewModel._outputNumber);
        }

        public void ReleaseOutput(OutputViewModel viewModel)
        {
            Device.ReleaseOutput(viewModel._outputNumber);
        }

        public void OpenContact(OutputViewModel viewModel)
        {
            Device.OpenContact(viewModel._outputNumber);
        }

        public void CloseContact(OutputViewModel viewModel)
        {
            Device.CloseContact(viewModel._outputNumber);
        }

        public void ToggleContact(OutputViewModel viewModel)
        {
            Device.ToggleContact(viewModel.ChannelConfiguration.ChannelNumber);
        }

        public override void OnEnter()
        {
            // Requests fresh output data for this output; the help file name embeds the same
            // Offset character as the caption, followed by a {0} placeholder.
            Device.ScheduleOutputDataRefresh(_outputNumber);
            HelpDisplayer.DisplayHelp(
                HelpDisplayer.HelpUtils.GetHelpSource(
                    "lanleLor.Fca.Help.HelpSwitchActuator"
                    + 'E'.Offset(_outputNumber) +
                    "_{0}.html"));
        }

        protected internal override void ApplyData(FcaOutputData data)
        {
            // The raw position goes straight into the 0/1 value, and a locked output is flagged as
            // Warning, otherwise Off.
            Value.SetValue(data.PositionRaw);
            ObjectValueOverwritten = data.OutputIsLocked ? Status.Warning : Status.Off;
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The output value can be edited only while configuration mode is on.
            Value.IsEnabled = isConfigurationModeEnabled;
        }

        #endregion Methods
    }
}
