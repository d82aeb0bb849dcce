/*
 * Overview tab that lists a row for each enabled channel and routes every received ChannelStatus
 * to the row with the same channel number.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Extension.Uds.Devices;
using Extension.Uds.Model;

namespace Extension.Uds.ViewModels
{
    public class ChannelsOverviewViewModel : TabItemViewModelBase
    {
        private readonly IUdsDevice _device;

        private readonly IHelpDisplayer _helpDisplayer;

        public List<ChannelListItemViewModel> Channels { get; }

        public ChannelsOverviewViewModel(IUdsDevice device, IHelpDisplayer helpDisplayer)
        {
            _device = device;
            _helpDisplayer = helpDisplayer;
            Caption = lanleLor.Base.Localization.LocalizableStrings.Instance["Overview2"].ToString();
            Channels = device.DeviceConfiguration.ChannelConfigurations.Where(cc => cc.IsChannelEnabled).Select(cc => new ChannelListItemViewModel(cc.LogicalChannelNumber, device)).ToList();
            _device.ChannelStatusReceived += DeviceChannelStatusReceived;
        }

        private void DeviceChannelStatusReceived(object sender, ChannelStatus e)
        {
            if (Channels == null)
            {
                return;
            }

            // Statuses for channels without a row, such as disabled ones, are dropped by the
            // null-conditional call.
            Channels.FirstOrDefault(ch => ch.ChannelNumber == e.Channel)?.Apply(e);
        }

        /// <summary>
        /// ClearCommunication is called before ScheduleOverviewStatusRefresh on every entry, then
        /// the help page is shown; the {0} in its resource name is handled by GetHelpSource.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _device.ClearCommunication();
            _device.ScheduleOverviewStatusRefresh();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Uds.Help.UdsHelp_{0}.html"));
        }
    }
}
