/*
 * Drives the device tab. It keeps one OutputInformationViewModel per output, indexed by channel,
 * plus device-wide properties, selection level and report generation. Communication responses and
 * setter calls write counts, faults and conflicts into the entry at their channel. Only
 * OnUsedAddresses checks the channel against the array length, and the others throw for an unknown
 * channel. Channel status splits into device-wide flags and the per-output DALI fault. A
 * SwitchToReadWriteEvent subscription keeps the tab enabled only while the event's flag is false,
 * and Dispose removes it with the stored token.
 */
using System;
using System.Linq;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.Utils;
using lanleLor.GUI.Controls;
using Microsoft.Practices.Prism.Events;
using lanleLor.Talmevio.ViewModels.Dali.Export;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
	public class NewDaliGenerationDeviceViewModel : TabViewModelBase, IDaliDeviceViewModel
	{
		private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
		private readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Kept so Dispose can unsubscribe exactly this handler from the read/write event.
		/// </summary>
		private readonly SubscriptionToken _subscriptionToken;

		public OutputInformationViewModel[] OutputsInformation { get; private set; }
		public DaliDevicePropertiesViewModel DeviceProperties { get; private set; }
		public DaliSelectionLevelViewModel SelectionLevel { get; private set; }
		public ReportGenerationViewModel ReportGenerationViewModel { get; private set; }

		public void SetConflicts(byte channel, bool hasConflict)
		{
			OutputsInformation[channel].Conflict = hasConflict;
		}

		public void SetUsedMonitoredCount(byte channel, int count)
		{
			OutputsInformation[channel].NumberOfMonitoredDaliDevices = count;
		}
		
		public void SetUsedAddressesCount(byte channel, int count)
		{
			OutputsInformation[channel].NumberOfDaliDevices = count;
		}

		public void SetSlaveFailures(byte channel, int count)
		{
			OutputsInformation[channel].NumberOfBallastFaults = count;
		}

		/// <summary>
		/// Sets the same flag on every output, while OnChannelStatus sets it only for the channel
		/// it reports.
		/// </summary>
		public void SetDaliFault(bool faultExists)
		{
			foreach (var outputInformation in OutputsInformation)
			{
				outputInformation.DaliFault = faultExists;
			}
		}
		
		public NewDaliGenerationDeviceViewModel(LightDeviceDescription lightDeviceDescription,
			IMessageBoxService messageBoxService,
			IEventAggregator eventAggregator,
			DaliCommandsManager commandsManager, 
			INewDaliGenerationCommunicationFilter communicationFilter,
			IDaliItemsDataManager daliItemsDataManager,
			ICommunicationControllerService communicationControllerService)
		{
			_eventAggregator = eventAggregator;
			_communicationFilter = communicationFilter;
			// The tab is disabled while the event's flag is true and enabled when it is false.
			_subscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => IsEnabled = !b);
			SelectionLevel = new DaliSelectionLevelViewModel(messageBoxService, eventAggregator, commandsManager, lightDeviceDescription);
			DeviceProperties = new DaliDevicePropertiesViewModel(lightDeviceDescription.DaliParams.IsProperty219Supported, lightDeviceDescription);
			// Produces entries 0 to NumberOfOutputs-1, each named by its output letter, so channel
			// N maps to array index N.
			OutputsInformation = Enumerable.Range(0, lightDeviceDescription.DaliParams.NumberOfOutputs).Select(i => new OutputInformationViewModel((byte)i)).ToArray();
			ReportGenerationViewModel = new ReportGenerationViewModel(daliItemsDataManager,lightDeviceDescription,communicationControllerService);
		}

		public override void OnTabEnter()
		{
			// The filter is set to general properties before the base tab-enter logic runs.
			_communicationFilter.EnableGeneralProperties();
			base.OnTabEnter();
		}

		public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
		{
			// Responses for channels beyond the known outputs are dropped. Otherwise, for used
			// flags true, false, true the device count becomes 2.
			if (OutputsInformation.Length <= usedAddresses.Channel) return;
			OutputsInformation[usedAddresses.Channel].NumberOfDaliDevices = usedAddresses.UsedDevices.Count(i => i);
		}

		public void OnGroupStatus(byte channel, System.Collections.Generic.IEnumerable<KNXGroupResponse> groupResponse, byte offset)
		{
		}

		public void OnStatuses(System.Collections.Generic.IEnumerable<Extension.DALI.Model.Status> satuses)
		{
		}

		public void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
		{

		}

		public void OnLampFailures(byte channel, System.Collections.Generic.IEnumerable<int> indexesOfLampsWithFailures)
		{
			// Each index in the sequence counts once, so a repeated index is counted twice.
			OutputsInformation[channel].NumberOfLampFaults = indexesOfLampsWithFailures.Count();
		}

		public void OnSlaveFailures(byte channel, System.Collections.Generic.IEnumerable<int> indexesOfSlavesWithFailures)
		{
			OutputsInformation[channel].NumberOfBallastFaults = indexesOfSlavesWithFailures.Count();
		}

		public void OnFramingErrors(byte channel, System.Collections.Generic.IEnumerable<int> slavesFramingIndicatorsMap)
		{
		}

		public void OnSlaveCompare(byte channel, System.Collections.Generic.IEnumerable<int> monitoredDevices)
		{
			OutputsInformation[channel].NumberOfMonitoredDaliDevices = monitoredDevices.Count();
		}

		public void OnSlavesInGroup(Response slavesInGroup, int groupId)
		{
		}

		public void OnSlavesOnOff(Response slavesOnOffResponse)
		{
		}

		public void OnSlaveCompare(Response slaveCompareResponse)
		{
			var outputInformations = OutputsInformation[slaveCompareResponse.Channel];
			// Prefers the explicit id list when present. Otherwise it counts set flags, so flags
			// true, true, false give 2.
			outputInformations.NumberOfMonitoredDaliDevices = slaveCompareResponse.UsedDeviceIds == null
				? slaveCompareResponse.UsedDevices.Count(b => b)
				: slaveCompareResponse.UsedDeviceIds.Count;
		}

		public void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict)
		{
			OutputsInformation[slaveConflictsResponse.Channel].Conflict = hasSlaveConflict;
		}

		public void OnChannelStatus(ChannelStatus channelStatus)
		{
			DeviceProperties.AutomaticAddressing = channelStatus.AutoAddressingEnabled;
			DeviceProperties.TestButtonOperationLocked = channelStatus.TestButtonManualOperationLocked;
			DeviceProperties.ManualOperationActive = channelStatus.TestModeManualOperationActive;
			// Auxiliary voltage failure marks the whole gateway supply as Error, while the DALI
			// voltage failure below applies only to the reported channel.
			DeviceProperties.DaliGatewayPowerSupplyStatus = channelStatus.AuxVoltageFail
				? lanleLor.GUI.Controls.Status.Error
				: lanleLor.GUI.Controls.Status.Confirmed;
			OutputsInformation[channelStatus.ChannelNumber].DaliFault = channelStatus.DaliVoltageFail;
		}

		public void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			// Unsubscribing after base disposal stops the handler from toggling IsEnabled on a
			// disposed tab.
			_eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
		}
	}
}
