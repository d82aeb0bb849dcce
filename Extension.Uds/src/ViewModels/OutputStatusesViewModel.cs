/*
 * Output status tab that holds one row per physical output and applies each status in a received
 * batch to its row.
 */
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using System.Collections.Generic;
using Extension.Uds.Devices;
using Extension.Uds.Model;

namespace Extension.Uds.ViewModels
{
    public class OutputStatusesViewModel : TabItemViewModelBase
    {
        private readonly IUdsDevice _device;

        public List<OutputStatusViewModel> Outputs { get; }

        public OutputStatusesViewModel(IUdsDevice device)
        {
            Caption = lanleLor.Base.Localization.LocalizableStrings.Instance["OutputStatuses"].ToString();

            Outputs = new List<OutputStatusViewModel>();
            // Rows are added in order from 0, so a row's list index equals its output number,
            // which the status handler relies on.
            for (int op = 0; op < device.DeviceConfiguration.NumberOfPhysicalOutputs; op++)
            {
                Outputs.Add(new OutputStatusViewModel((byte)op, device));
            }

            _device = device;
            _device.OutputsStatusesReceived += DeviceOutputsStatusesReceived;
        }

        private void DeviceOutputsStatusesReceived(object sender, OutputsStatuses e)
        {
            foreach (OutputStatus os in e.Statuses)
            {
                // An output number beyond the configured outputs is logged and skipped rather than
                // thrown on.
                if (os.Output < Outputs.Count)
                {
                    Outputs[os.Output].Apply(os);
                }
                else
                {
                    Logger.GetLogger().LogError($"Output status seems to have invalid output number ({os.Output})");
                }
            }
        }

        /// <summary>
        /// ClearCommunication runs before ScheduleOutputStatusRefresh each time the tab is entered.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _device.ClearCommunication();
            _device.ScheduleOutputStatusRefresh();
        }
    }
}
