/*
 * A tab that holds one addresses-and-groups view per controller output and routes every incoming
 * status, failure, emergency and name update to the view for that update's channel. The
 * constructor builds the views in output order, so an item's position equals its channel number,
 * and every lookup relies on this. Choosing another output tab, or entering the tab, tells the
 * communication filter and the commands manager which channel is active. The static helpers render
 * a slave mode as a one-letter tag and build the localized tooltip text for groups and single
 * ballasts.
 */
using System.Collections.Generic;
using lanleLor.Base;
using Status = Extension.DALI.Model.Status;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.Communication.ResponseDispatchers;
using lanleLor.Talmevio.Utils;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    public class MultipleDaliAddressesAndGroupsViewModel : TabViewModelBase, IDaliOutputAddressesAndGroupsProvider, IStatusReceiver, IEmergencyReceiver, IItemNamesRecevier
    {
        private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
        private readonly DaliCommandsManager _daliCommandsManager;
        public OutputsContainerViewModel OutputsViewModel { get; }

        public MultipleDaliAddressesAndGroupsViewModel(IMessageBoxService messageBoxService, IEventAggregator eventAggregator, ISimulationMode simulationMode, LightDeviceDescription lightDeviceDescription,
            DaliCommandsManager daliCommandsManager, ReadTimeoutManagerViewModel readTimeoutManagerViewModel, INewDaliGenerationCommunicationFilter communicationFilter,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider, ICommunicationController communicationController, IConfigurationProvider configurationProvider, IDaliItemsDataManager daliItemsDataManager, IDispatcherService dispatcherService)
        {
            this._daliCommandsManager = daliCommandsManager;
            this._communicationFilter = communicationFilter;
            OutputsViewModel = new OutputsContainerViewModel();
            // Subscribes before the items exist, so a selection change raised while the container
            // is being filled still reaches the handler.
            OutputsViewModel.SelectedIndexChangedEvent += OutputsViewModelSelectedIndexChangedEvent;
            for (int i = 0; i < lightDeviceDescription.DaliParams.NumberOfOutputs; i++)
            {
                // Copies the counter as a byte for the output index the child view is built for;
                // the child is added at position i, which keeps position and channel equal.
                var outputIndex = (byte)i;
                OutputsViewModel.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(i), new DaliAddressesAndGroupsViewModel(messageBoxService, eventAggregator, simulationMode, lightDeviceDescription,
                    outputIndex, daliCommandsManager, readTimeoutManagerViewModel, propertiesToBeRefreshedProvider, communicationController, configurationProvider, communicationFilter, daliItemsDataManager, dispatcherService)));
            }
        }

        /// <summary>
        /// Both the filter and the commands manager are switched to the newly selected output, so
        /// later reads and commands target that channel.
        /// </summary>
        private void OutputsViewModelSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            this._communicationFilter.EnableDaliPageProperties((byte)e.SelectedIndex);
            this._daliCommandsManager.ChangeChannel((byte)e.SelectedIndex);
        }

        /// <summary>
        /// Returns null when the channel has no view; with four outputs, channel 4 gives null. The
        /// cast holds because the constructor only ever adds DaliAddressesAndGroupsViewModel
        /// content.
        /// </summary>
        public DaliAddressesAndGroupsViewModel GetDaliOutputAddressesAndGroupsViewModel(byte outputIndex)
        {
            if (OutputsViewModel.Items.Count <= outputIndex) return null;
            return (DaliAddressesAndGroupsViewModel)OutputsViewModel.Items[outputIndex].Content;
        }

        /// <summary>
        /// Restores the selection from the filter's current channel, then enables page properties
        /// for the index the container actually holds after that assignment.
        /// </summary>
        public override void OnTabEnter()
        {
            OutputsViewModel.SelectedIndex = _communicationFilter.SelectedChannel;
            _communicationFilter.EnableDaliPageProperties((byte)OutputsViewModel.SelectedIndex);
        }

        /// <summary>
        /// The channel comes from the used-addresses response alone, and the null-conditional call
        /// drops the update when that channel has no view.
        /// </summary>
        public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            GetDaliOutputAddressesAndGroupsViewModel(usedAddresses.Channel)?.SetDeviceStatuses(usedAddresses.UsedDevices, lampFailures.UsedDevices, slaveFailures.UsedDevices);
        }

        public void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
        }

        public void OnStatuses(IEnumerable<Status> satuses)
        {
        }

        public void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
        {
        }

        public void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures)
        {
        }

        public void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures)
        {
        }

        /// <summary>
        /// Forwards the channel together with the indexes of slaves that reported framing errors.
        /// </summary>
        public void OnFramingErrors(byte channel, IEnumerable<int> indexesOfSlavesWithFramingErrors)
        {
            GetDaliOutputAddressesAndGroupsViewModel(channel).OnFramingErrors(channel, indexesOfSlavesWithFramingErrors);
        }

        /// <summary>
        /// Takes ready-made device indexes, while the Response overload below reads them from
        /// UsedDeviceIds; both end in SetSlaveCompare.
        /// </summary>
        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
            GetDaliOutputAddressesAndGroupsViewModel(channel).SetSlaveCompare(monitoredDevices);
        }

        public void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            GetDaliOutputAddressesAndGroupsViewModel(slavesInGroup.Channel).OnSlavesInGroup(slavesInGroup, groupId);
        }

        public void OnSlavesOnOff(Response slavesOnOffResponse)
        {
            GetDaliOutputAddressesAndGroupsViewModel(slavesOnOffResponse.Channel).OnSlavesOnOff(slavesOnOffResponse);
        }

        public void OnSlaveCompare(Response slaveCompareResponse)
        {
            GetDaliOutputAddressesAndGroupsViewModel(slaveCompareResponse.Channel).SetSlaveCompare(slaveCompareResponse.UsedDeviceIds);
        }

        /// <summary>
        /// The conflict flag is stored on the channel view's Buttons, not on the view itself.
        /// </summary>
        public void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict)
        {
            GetDaliOutputAddressesAndGroupsViewModel(slaveConflictsResponse.Channel).Buttons.HasConflict = hasSlaveConflict;
        }

        /// <summary>
        /// Routed by ChannelNumber rather than a Channel property, because a ChannelStatus carries
        /// its own channel field.
        /// </summary>
        public void OnChannelStatus(ChannelStatus channelStatus)
        {
            GetDaliOutputAddressesAndGroupsViewModel(channelStatus.ChannelNumber).OnChannelStatus(channelStatus);
        }

        public void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled)
        {
            GetDaliOutputAddressesAndGroupsViewModel(channel).OnSlaveEnabled(channel, slaveIndex, isEnabled);
        }

        /// <summary>
        /// Emergency-capable devices are read from UsedDeviceIds, while enabled converters below
        /// are read from UsedDevices.
        /// </summary>
        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
            GetDaliOutputAddressesAndGroupsViewModel(emergencyCapableResponse.Channel).SetEmergencyLight(emergencyCapableResponse.UsedDeviceIds);
        }

        public void OnConvertersEnabled(Response converterEnabledResponse)
        {
            GetDaliOutputAddressesAndGroupsViewModel(converterEnabledResponse.Channel).SetEnabledConverters(converterEnabledResponse.UsedDevices);
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }

        /// <summary>
        /// Requires Groups to be backed by a List&lt;DaliGroupViewModel&gt;, otherwise the cast
        /// throws; group is a list index, and an index out of range throws. The caption is replaced
        /// by the bare name.
        /// </summary>
        public void SetGroupName(byte channel, int group, string name)
        {
            var groups = (List<DaliGroupViewModel>)GetDaliOutputAddressesAndGroupsViewModel(channel).Groups;
            groups[group].Name = name;
            groups[group].FullCaption = name;
        }

        /// <summary>
        /// Same requirement for Addresses as a List&lt;DaliAddressViewModel&gt;; slave is the list
        /// index of the address to rename.
        /// </summary>
        public void SetSlaveName(byte channel, int slave, string name)
        {
            ((List<DaliAddressViewModel>)GetDaliOutputAddressesAndGroupsViewModel(channel).Addresses)[slave].Name = name;
        }

        /// <summary>
        /// Disposes the base first, then detaches the selection handler so the container no longer
        /// references this tab, and finally disposes the container.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            OutputsViewModel.SelectedIndexChangedEvent -= OutputsViewModelSelectedIndexChangedEvent;
            OutputsViewModel.Dispose();
        }
    }

    /// <summary>
    /// Maps group addressing to "G" and slave addressing to "S"; Irrelevant and any other value
    /// give an empty string.
    /// </summary>
    public static class SlaveModeExtensionMethods
    {
        public static string Render(this SlaveMode slaveMode)
        {
            switch (slaveMode)
            {
                case SlaveMode.Irrelevant:
                    return string.Empty;
                case SlaveMode.GroupAddressing:
                    return "G";
                case SlaveMode.SlaveAddressing:
                    return "S";
                default:
                    return string.Empty;
            }
        }
    }

    public static class DaliToolTip
    {
        /// <summary>
        /// The first line reads "groupName (count)". A count of 1 uses the singular text; 0, 3 and
        /// other counts use the plural with the number. A failure block starts after a blank line
        /// with the Failures heading, then lists lost ballasts before lamp failures.
        /// </summary>
        public static string CreateForGroup(string groupName, string name, int ballastsCount, bool hasLampFailures, bool hasLostBallasts)
        {
            string singular = string.Format((string)Extension.DALI.Localization.LocalizableStrings.Messages["BallastAssigned"], 1);
            string plural = string.Format((string)Extension.DALI.Localization.LocalizableStrings.Messages["BallastsAssigned"], ballastsCount);
            string newLine = System.Environment.NewLine;
            var sb = new System.Text.StringBuilder();
            var countStatement = ballastsCount == 1 ? singular : plural;
            sb.AppendFormat("{0} ({1})", groupName, countStatement);
            if (hasLampFailures || hasLostBallasts)
            {
                sb.AppendFormat("{0}{1}{2}", newLine, newLine, Extension.DALI.Localization.LocalizableStrings.Messages["Failures"]);
                if (hasLostBallasts)
                {
                    var text = Extension.DALI.Localization.LocalizableStrings.Messages["SomeBallastsAreLostOrHaveNotTheExpectedDeviceType"];
                    sb.Append(newLine + text);
                }
                if (hasLampFailures)
                {
                    var text2 = Extension.DALI.Localization.LocalizableStrings.Messages["SomeBallastsHaveLampFailures"];
                    sb.Append(newLine + text2);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// When the tile reads its name on demand, the tooltip includes that name; otherwise the
        /// public overload builds it without one.
        /// </summary>
        public static string CreateForAddress(DaliAddressViewModel daliAddressViewModel, int? groupsCount, int brightness, bool isOn)
        {
            if (daliAddressViewModel.ReadNameOnDemand)
            {
                return CreateForAddress(
                    daliAddressViewModel.Caption, daliAddressViewModel.Name, groupsCount, daliAddressViewModel.LampStatus,
                    daliAddressViewModel.IsMonitored, isOn);

            }
            return CreateForAddress(daliAddressViewModel.Caption, groupsCount, brightness, daliAddressViewModel.LampStatus, daliAddressViewModel.IsMonitored, isOn);
        }

        /// <summary>
        /// Passes a null name, so the private builder never adds a name statement.
        /// </summary>
        public static string CreateForAddress(string addressName, int? groupsCount, int brightness, LampStatus lampStatus, bool monitored, bool isOn)
        {
            return CreateForAddress(addressName, null, groupsCount, lampStatus, monitored, isOn);
        }

        /// <summary>
        /// The first line is the address, then an optional name, then the monitored and group part.
        /// For an address "A1", name "Desk", lamp on, monitored and in 2 groups, it gives "A1
        /// (Desk) (Monitored, &lt;2 memberships&gt;)" followed by a status line.
        /// </summary>
        private static string CreateForAddress(string addressName, string name, int? groupsCount, LampStatus lampStatus, bool monitored, bool isOn)
        {
            var sb = new System.Text.StringBuilder();
            string newLine = System.Environment.NewLine;
            // The name appears only when a status is known and the name is non-empty; with
            // LampStatus.None it is left out even if a name exists.
            string nameStatement = lampStatus != LampStatus.None && !string.IsNullOrEmpty(name) ? string.Format("({0}) ", name) : string.Empty;
            string value = isOn ? Extension.DALI.Localization.LocalizableStrings.Messages["On"].ToString() : Extension.DALI.Localization.LocalizableStrings.Messages["Off"].ToString();
            sb.AppendFormat("{0} {1}{2}", addressName, nameStatement, GetFirstLinePart(monitored, groupsCount));
            // For On and Off, the status line shows the text chosen by isOn, not by the lamp
            // status. Both failure states add a blank line and the Failures heading, then the
            // checks below add one specific reason.
            switch (lampStatus)
            {
                case LampStatus.None:
                    break;
                case LampStatus.On:
                case LampStatus.Off:
                    sb.AppendFormat(newLine + Extension.DALI.Localization.LocalizableStrings.Messages["StatusSwitch"], value);
                    break;
                case LampStatus.LampFailure:
                case LampStatus.SlaveFailure:
                    sb.AppendFormat(newLine + newLine + Extension.DALI.Localization.LocalizableStrings.Messages["Failures"]);
                    break;
            }
            if (lampStatus == LampStatus.LampFailure)
            {
                sb.AppendFormat(newLine + Extension.DALI.Localization.LocalizableStrings.Messages["BallastHasLampFailure"]);
            }
            if (lampStatus == LampStatus.SlaveFailure)
            {
                sb.AppendFormat(newLine + Extension.DALI.Localization.LocalizableStrings.Messages["BallastIsLost"]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns four forms: nothing; "(Monitored)"; "(groups)"; or "(Monitored, groups)". When
        /// it is empty, the caller's first line keeps a trailing space after the address.
        /// </summary>
        private static string GetFirstLinePart(bool monitored, int? groupsCount)
        {
            if (!monitored && !groupsCount.HasValue)
            {
                return string.Empty;
            }
            if (monitored && !groupsCount.HasValue)
            {
                return string.Format("({0})", Extension.DALI.Localization.LocalizableStrings.Messages["Monitored"]);
            }
            if (!monitored)
            {
                return string.Format("({0})", GetGroupsPart(groupsCount));
            }
            return string.Format("({0}, {1})", Extension.DALI.Localization.LocalizableStrings.Messages["Monitored"], GetGroupsPart(groupsCount));
        }

        /// <summary>
        /// A count of 1 picks the singular membership text; 0, 2 and other counts use the plural. A
        /// null count returns empty, though GetFirstLinePart only calls this with a value.
        /// </summary>
        private static string GetGroupsPart(int? groupsCount)
        {
            if (!groupsCount.HasValue)
            {
                return string.Empty;
            }
            var plural = string.Format((string)Extension.DALI.Localization.LocalizableStrings.Messages["GroupMemberships"], groupsCount.Value);
            var singular = string.Format((string)Extension.DALI.Localization.LocalizableStrings.Messages["GroupMembership"], groupsCount.Value);
            if (groupsCount == 1)
            {
                return singular;
            }
            return plural;
        }
    }
}
