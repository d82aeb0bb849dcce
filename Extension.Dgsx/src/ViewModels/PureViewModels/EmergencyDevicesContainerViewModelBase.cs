/*
 * Builds one emergency overview per DALI output of the device, lists each as an output tab, and
 * routes the device's emergency read events to the overview for the event's channel. Capability
 * and test-status reads carry four entries plus a DeviceOffset and are spread over four
 * consecutive devices. Selecting a tab or entering the page schedules cyclic refresh for that
 * output; entering and leaving switch IsActive on every overview. Dispose detaches every handler
 * the constructor attaches.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
	public class EmergencyDevicesContainerViewModelBase : TabItemViewModelBase
	{
		private readonly EmergencyOverviewViewModel[] _emergencyOverviews;
		private readonly IDgsxDevice _daliDevice;

		public OutputsContainerViewModel OutputsViewModels { get; }

		public EmergencyDevicesContainerViewModelBase(IDgsxDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
		{
			_daliDevice = daliDevice;
			OutputsViewModels = new OutputsContainerViewModel();
			// The array index is the output channel, so every handler below indexes it with
			// e.Channel.
			_emergencyOverviews = new EmergencyOverviewViewModel[daliDevice.NumberOfDaliOutputs];
			for (var i = 0; i < daliDevice.NumberOfDaliOutputs; i++) {
				_emergencyOverviews[i] = new EmergencyOverviewViewModel((byte)i, daliDevice, eventAggregator, dispatcherService)
					{ IsEnabled = IsEnabled};
				OutputsViewModels.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(i), _emergencyOverviews[i]));
			}
			OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;
			_daliDevice.EmergencyCapableRead += DaliDeviceEmergencyCapableRead;
			_daliDevice.EmergenycLevelsRead += DaliDeviceEmergenycLevelsRead;
			_daliDevice.EmergencyTestStatusRead += DaliDeviceEmergencyTestStatusRead;
			_daliDevice.EmergencyTestResultRead += DaliDeviceEmergencyTestResultRead;
			_daliDevice.EmergencyCapabilitiesRead += DaliDeviceEmergencyCapabilitiesRead;
			_daliDevice.LampFailuresRead += LampFailuresRead;
		}

		private void LampFailuresRead(object sender, CommunicationEvent e)
		{
			// Devices whose number is among UsedDevicesIds get Failure and every other device in
			// the channel's list gets OK; the set makes each lookup constant time.
			var usedDevices = new HashSet<int>(e.UsedDevicesIds); 
			foreach (var d in _emergencyOverviews[e.Channel].Devices) {
				d.LampFailure = usedDevices.Contains(d.Number) ? lanleLor.Base.Status.Failure : lanleLor.Base.Status.OK;
			}
		}

		private void DaliDeviceEmergencyCapabilitiesRead(object sender, EmergencyCapabilitiesEventArgs e)
		{
			// Each event covers four devices starting at DeviceOffset, e.g. offset 8 fills devices
			// 8 to 11.
			for (byte i = 0; i < 4; i++) {
				// Bit 3 of the raw value flags inhibit-mode support, e.g. raw 0x08 or 0x0F gives
				// true and 0x07 gives false.
				var inhibitModeSupported = (e.EmergencyCapabilities[i].RawValue >> 3 & 1) == 1;
				_emergencyOverviews[e.Channel].SetEmergencyCapabilities(e.Channel, (byte)(i + e.DeviceOffset), inhibitModeSupported);
			}
		}

		private void DaliDeviceEmergencyTestStatusRead(object sender, EmergencyTestStatusEventArgs e)
		{
			for (byte i = 0; i < 4; i++) {
				var deviceNumber = (byte)(i + e.DeviceOffset);
				_emergencyOverviews[e.Channel].SetEmergencyTestStatus(e.Channel, deviceNumber, new EmergencyTestStatusOverview(e.Data[i]));
			}
		}

		private void DaliDeviceEmergencyTestResultRead(object sender, EmergencyTestResultEventArgs e)
		{
			// The three test-data bytes are passed in order to build the result for the single
			// device named in the event.
			_emergencyOverviews[e.Channel].SetEmergencyTestResult(e.Channel, e.Device, new EmergencyTestResultOverview(e.Device, e.TestData[0], e.TestData[1], e.TestData[2]));
		}

		private void DaliDeviceEmergenycLevelsRead(object sender, EmergencyLevelEventArgs e)
		{
			_emergencyOverviews[e.Channel].OnEmergencyLevels(e.Channel, e.DeviceOffset, e.Levels);
		}

		private void DaliDeviceEmergencyCapableRead(object sender, CommunicationEvent e)
		{
			_emergencyOverviews[e.Channel].ManageItems(e.Channel, e.UsedDevicesIds);
		}

		private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
		{
			// The selected tab index is used directly as the output channel to refresh.
			_daliDevice.ScheduleCyclicRefreshOfEmergencyDevices((byte)e.SelectedIndex);
		}

		public override void OnEnter()
		{
			base.OnEnter();
			// Restores the output last selected on the device, so the refresh scheduled next
			// targets that output.
			OutputsViewModels.SelectedIndex = _daliDevice.RecentlySelectedOutput;
			_daliDevice.ScheduleCyclicRefreshOfEmergencyDevices((byte)OutputsViewModels.SelectedIndex);
			foreach (var emergencyTabItemViewModel in _emergencyOverviews)
			{
				emergencyTabItemViewModel.IsActive = true;
			}
		}

		public override void OnLeave()
		{
			base.OnLeave();
			foreach (var emergencyTabItemViewModel in _emergencyOverviews)
			{
				emergencyTabItemViewModel.IsActive = false;
			}
		}

		/// <summary>
		/// The channel indexes the overview array directly, so it must be below
		/// NumberOfDaliOutputs.
		/// </summary>
		public void SetSlaveName(byte channel, int slave, string name)
		{
			_emergencyOverviews[channel].SetSlaveName(channel, slave, name);
		}

		public override void Dispose()
		{
			base.Dispose();
			// Detaches each handler attached in the constructor so the device no longer calls into
			// this disposed container.
			OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
			_daliDevice.EmergencyCapableRead -= DaliDeviceEmergencyCapableRead;
			_daliDevice.EmergenycLevelsRead -= DaliDeviceEmergenycLevelsRead;
			_daliDevice.EmergencyTestStatusRead -= DaliDeviceEmergencyTestStatusRead;
			_daliDevice.EmergencyTestResultRead -= DaliDeviceEmergencyTestResultRead;
			_daliDevice.EmergencyCapabilitiesRead -= DaliDeviceEmergencyCapabilitiesRead;
			_daliDevice.LampFailuresRead -= LampFailuresRead;
		}
	}
}
