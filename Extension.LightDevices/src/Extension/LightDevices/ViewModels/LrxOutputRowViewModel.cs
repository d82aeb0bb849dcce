/*
 * Represents one device output as a row, holding its display name, its control function and
 * commands that call the device for that output's index. The row subscribes to the device's
 * function-status event itself and ignores events for other channels. It turns each status into
 * display text and into the visibility of the activate and deactivate buttons. Brightness changes
 * made in the row go to the device by item index.
 */
using System.Windows;
using Extension.DALI;
using Extension.LightDevices.Events;
using Extension.LightDevices.Interfaces;
using Extension.LightDevices.Model;
using lanleLor.Base;
using Extension.DALI.Model;

namespace Extension.LightDevices.ViewModels
{
    public class LrxOutputRowViewModel : OutputRowViewModel
    {
        private readonly ITalmevioDevice _talmevioDevice;

        public ControlFunction ControlFunction { get; }

        public override AdditionalFunctionStatus AdditionalFunctionStatus
        {
            get { return _additionalFunctionStatus; }
            internal set
            {
                _additionalFunctionStatus = value;
                AdditionalFunctionStatusRendered = Render(value);
                // Buttons show only when the parent allows toggling and the output is not
                // JustDimmer. Activate shows for any status but On, and Deactivate for any status
                // but Off or Unknown. So On shows only Deactivate, Off and Unknown show only
                // Activate, and other statuses show both.
                if (Parent.CanToggleAdditionalFunction)
                {
                    AdditionalFunctionActivateVisibility =
                        ControlFunction != ControlFunction.JustDimmer
                        && (value != AdditionalFunctionStatus.On || value == AdditionalFunctionStatus.Unknown)
                            ? Visibility.Visible : Visibility.Collapsed;
                    AdditionalFunctionDeactivateVisibility =
                        ControlFunction != ControlFunction.JustDimmer
                        && value != AdditionalFunctionStatus.Off && value != AdditionalFunctionStatus.Unknown
                            ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    AdditionalFunctionActivateVisibility = Visibility.Collapsed;
                    AdditionalFunctionDeactivateVisibility = Visibility.Collapsed;
                }

                // Raised last, so listeners already see the updated text and visibilities.
                OnPropertyChanged(nameof(AdditionalFunctionStatus));
            }
        }
        public LrxOutputRowViewModel(AllViewModel parent, Model.Output output, ITalmevioDevice device)
            : base(parent, GroupOrDevice.Device, output.OutputIndex)
        {
            UserFriendlyName = device.GetOutputName(output.OutputIndex);
            ControlFunction = output.ControlFunction;
            Function = ControlFunction;
            _talmevioDevice = device;
            _talmevioDevice.FunctionStatusReceived += TalmevioDeviceFunctionStatusReceived;
            // Each command captures this output's index, so it acts on the output the row was
            // built for.
            SwitchOn = new DelegateBasedCommand(() => _talmevioDevice.SwitchOnOutput(output.OutputIndex));
            SwitchOff = new DelegateBasedCommand(() => _talmevioDevice.SwitchOffOutput(output.OutputIndex));
            ActivateStaircaseFunction = new DelegateBasedCommand(() => _talmevioDevice.ActivateStaircaseFunction(output.OutputIndex));
            DeactivateStaircaseFunction = new DelegateBasedCommand(() => _talmevioDevice.DeactivateStaircaseFunction(output.OutputIndex));
            ActivateAdditionalFunction =
                new DelegateBasedCommand(() => _talmevioDevice.ActivateFunction(ControlFunction, output.OutputIndex));
            DeactivateAdditionalFunction =
                new DelegateBasedCommand(() => _talmevioDevice.DeactivateFunction(ControlFunction, output.OutputIndex));
        }

        private void TalmevioDeviceFunctionStatusReceived(object sender, FunctionStatusReadEventArgs e)
        {
            // The event is raised for any channel, so each row keeps only events for its own
            // output.
            if (e.Channel != ItemIndex)
                return;
            AdditionalFunctionStatus = e.Status;
        }

        protected override void OnBrightnessSet(byte channel, byte itemIndex, byte value)
        {
            // Only the item index and value are passed; the channel argument is not used.
            _talmevioDevice.SetBrightnes(itemIndex, value);
        }

        protected string Render(AdditionalFunctionStatus status)
        {
            // JustDimmer outputs show a dash whatever the status.
            if (ControlFunction == ControlFunction.JustDimmer)
                return "-";
            try
            {
                // Looks up a localized string keyed by the enum value's name. If the lookup fails
                // in any way, the name itself is returned.
                return Extension.DALI.Localization.LocalizableStrings.Messages[status.ToString()].ToString();
            }
            catch
            {
                return status.ToString();
            }
        }
    }
}
