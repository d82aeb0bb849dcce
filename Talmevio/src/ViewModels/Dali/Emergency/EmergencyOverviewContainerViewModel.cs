/*
 * Shows emergency-lighting overviews, one per gateway output. Each overview gets its output index,
 * and the array index equals the channel number. Incoming responses and setter calls are forwarded
 * to the overview at their channel with no range check, so a channel at or above NumberOfOutputs
 * throws IndexOutOfRangeException. Selecting an output tab, and entering this page, makes the
 * communication filter enable that channel's emergency properties. Entering the page activates
 * every overview and leaving deactivates them. Dispose detaches the selection handler.
 */
using System.Collections.Generic;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Dali.Emergency
{
	public class EmergencyOverviewContainerViewModel : TabViewModelBase, IEmergencyViewModel
	{

		private readonly EmergencyOverviewViewModel[] _emergencyOverviews;
		private readonly INewDaliGenerationCommunicationFilter _communicationFilter;

		public OutputsContainerViewModel OutputsViewModels { get; private set; }

		public EmergencyOverviewContainerViewModel(LightDeviceDescription lightDeviceDescription,
			INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter,
			ICommandSender commandSender,
			IEventAggregator eventAggregator,
			ICommunicationController communicationController)
		{
			_communicationFilter = newDaliGenerationCommunicationFilter;
			OutputsViewModels = new OutputsContainerViewModel();
			// The array length comes from the device description; for two outputs, channels 0 and
			// 1 are valid.
			_emergencyOverviews = new EmergencyOverviewViewModel[lightDeviceDescription.DaliParams.NumberOfOutputs];

			for (var i = 0; i < lightDeviceDescription.DaliParams.NumberOfOutputs; ++i)
			{
				// IsEnabled is copied once at construction; later changes to this container's
				// IsEnabled are not pushed to the overviews here.
				_emergencyOverviews[i] = new EmergencyOverviewViewModel((byte)i, commandSender, eventAggregator, communicationController, newDaliGenerationCommunicationFilter, lightDeviceDescription) { IsEnabled = IsEnabled };
				OutputsViewModels.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(i),_emergencyOverviews[i]));
			}
			// The handler is attached after all items exist and is detached again in Dispose.
			OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;
		}

		void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
		{
			// The selected tab index is used directly as the channel byte, which holds because
			// items were added in channel order.
			_communicationFilter.EnableEmergencyPageProperties((byte)e.SelectedIndex);
		}

		public void ManageItems(byte channel, IList<int> usedDeviceIds)
		{
			_emergencyOverviews[channel].ManageItems(channel, usedDeviceIds);
		}

		public void SetEmergencyCapabilities(byte channel, int id, bool autoTest)
		{
			_emergencyOverviews[channel].SetEmergencyCapabilities(channel, id, autoTest);
		}

		public void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview)
		{
			_emergencyOverviews[channel].SetEmergencyTestStatus(channel, id, emergencyTestStatusOverview);
		}

		public void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview)
		{
			_emergencyOverviews[channel].SetEmergencyTestResult(channel, id, emergencyTestResultOverview);
		}

		public void SetEmergencyLevel(byte channel, int id, int value)
		{
			_emergencyOverviews[channel].SetEmergencyLevel(channel, id, value);
		}

		public void OnEmergencyCapable(Response emergencyCapableResponse)
		{
			// The response's Channel picks the overview and is also passed on with the used device
			// ids.
			_emergencyOverviews[emergencyCapableResponse.Channel].ManageItems(emergencyCapableResponse.Channel,emergencyCapableResponse.UsedDeviceIds);
		}

		/// <summary>
		/// Converter-enabled responses have no effect on this page.
		/// </summary>
		public void OnConvertersEnabled(Response converterEnabledResponse)
		{
			
		}

		public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
		{
			_emergencyOverviews[channel].OnEmergencyLevels(channel, offset, levels);
		}

		/// <summary>
		/// Schedule timings are ignored by this page.
		/// </summary>
		public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
		{
			
		}
		
		public override void OnTabEnter()
		{
			base.OnTabEnter();
			// Restores the output that the filter last selected, so the page opens on the same
			// channel that communication is set to.
			OutputsViewModels.SelectedIndex = (int)_communicationFilter.SelectedChannel;
			// Enables the properties explicitly whether or not assigning SelectedIndex raises the
			// change handler.
			_communicationFilter.EnableEmergencyPageProperties((byte)OutputsViewModels.SelectedIndex);

			foreach (var emergencyOverviewViewModel in _emergencyOverviews)
			{
				emergencyOverviewViewModel.IsActive = true;
			}
		}

		public override void OnTabLeave()
		{
			base.OnTabLeave();
			foreach (var emergencyOverviewViewModel in _emergencyOverviews)
			{
				emergencyOverviewViewModel.IsActive = false;
			}
		}

		/// <summary>
		/// Group names are not shown on this page; only slave names are forwarded.
		/// </summary>
		public void SetGroupName(byte channel, int group, string name)
		{
			
		}

		public void SetSlaveName(byte channel, int slave, string name)
		{
			_emergencyOverviews[channel].SetSlaveName(channel,slave,name);
		}

		public override void Dispose()
		{
			base.Dispose();
			OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
		}
	}
}
