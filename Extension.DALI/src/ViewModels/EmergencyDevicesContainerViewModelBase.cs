 /*
  * Drives the Emergency tab, holding one EmergencyOverviewViewModel per DALI output, each shown as
  * a labelled item in an OutputsContainerViewModel. Each emergency-related read event from the
  * device is routed to the overview whose index matches the event's channel. Selecting another
  * output moves the device's cyclic emergency refresh to that output. OnEnter restores the
  * recently selected output and activates every overview, OnLeave deactivates them, and Dispose
  * detaches all handlers and disposes overviews that implement IDisposable.
  */
 using lanleLor.Base.ViewModels;

using Collections = System.Collections.Generic;
using Linq = System.Linq;

namespace Extension.DALI.ViewModels
{
    using global::Extension.DALI.Communication;
    using global::Extension.DALI.Interfaces;
    using global::Extension.DALI.Localization;
    using global::Extension.DALI.Model;
    using lanleLor.Base.Interfaces;
    using Microsoft.Practices.Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CommunicationEvent = global::Extension.DALI.Communication.CommunicationEvent;

    public class EmergencyDevicesContainerViewModelBase : TabItemViewModelBase
    {
        /// <summary>
        /// The index is the channel number, so every event handled here must carry a channel below
        /// NumberOfDaliOutputs.
        /// </summary>
        private readonly EmergencyOverviewViewModel[] _emergencyOverviews;
        private readonly IDaliDevice _daliDevice;

        public OutputsContainerViewModel OutputsViewModels { get; }

        public EmergencyDevicesContainerViewModelBase(IDaliDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            _daliDevice = daliDevice;
            this.Caption = LocalizableStrings.Messages["Emergency"].ToString();

            this.OutputsViewModels = new OutputsContainerViewModel();
            this._emergencyOverviews = new EmergencyOverviewViewModel[daliDevice.NumberOfDaliOutputs];

            for (int i = 0; i < daliDevice.NumberOfDaliOutputs; i++)
            {
                // Each overview takes the container's IsEnabled value as it stands during
                // construction.
                this._emergencyOverviews[i] = new EmergencyOverviewViewModel((byte)i, daliDevice, eventAggregator, dispatcherService)
                {
                    IsEnabled = this.IsEnabled
                };
                // The label comes from the output index, and the item order matches the array
                // order, so SelectedIndex doubles as a channel number.
                this.OutputsViewModels.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(i), this._emergencyOverviews[i]));
            }

            this.OutputsViewModels.SelectedIndexChangedEvent += this.OutputsViewModelsSelectedIndexChangedEvent;

            _daliDevice.EmergencyCapableRead += this.DaliDeviceEmergencyCapableRead;
            _daliDevice.EmergenycLevelsRead += this.DaliDeviceEmergenycLevelsRead;
            _daliDevice.EmergencyTestStatusRead += this.DaliDeviceEmergencyTestStatusRead;
            _daliDevice.EmergencyTestResultRead += this.DaliDeviceEmergencyTestResultRead;
            _daliDevice.EmergencyCapabilitiesRead += this.DaliDeviceEmergencyCapabilitiesRead;
            _daliDevice.LampFailuresRead += this.LampFailuresRead;
        }

        private void LampFailuresRead(object sender, CommunicationEvent e)
        {
            // The ids go into a HashSet for fast lookups. Each device of that channel's overview
            // then gets LampFailure text rendered from whether its Number is among the failing
            // ids.
            var usedDeviceIds = new Collections.HashSet<int>(e.UsedDevicesIds);
            foreach (var emergencyDevice in this._emergencyOverviews[e.Channel].Devices)
            {
                emergencyDevice.LampFailure = StringUtils.Render(usedDeviceIds.Contains(emergencyDevice.Number));
            }
        }

        private void DaliDeviceEmergencyCapabilitiesRead(object sender, EmergencyCapabilitiesEventArgs e)
        {
            // Each event covers four consecutive devices starting at DeviceOffset; for example,
            // offset 8 updates devices 8, 9, 10 and 11 from EmergencyCapabilities[0..3].
            for (byte index = 0; index < 4; index++)
            {
                this._emergencyOverviews[e.Channel].SetEmergencyCapabilities(e.Channel, (byte)(index + e.DeviceOffset), e.EmergencyCapabilities[index].AutoTest);
            }
        }

        private void DaliDeviceEmergencyTestStatusRead(object sender, EmergencyTestStatusEventArgs e)
        {
            // Same four-device block as above; each raw Data entry is wrapped in an
            // EmergencyTestStatusOverview for its device.
            for (byte index = 0; index < 4; ++index)
            {
                byte device = (byte)(index + e.DeviceOffset);
                this._emergencyOverviews[e.Channel].SetEmergencyTestStatus(e.Channel, device, new EmergencyTestStatusOverview(e.Data[index]));
            }
        }

        private void DaliDeviceEmergencyTestResultRead(object sender, EmergencyTestResultEventArgs e)
        {
            // Test results arrive for a single device, not a block of four.
            this._emergencyOverviews[e.Channel].SetEmergencyTestResult(e.Channel, e.Device, new EmergencyTestResultOverview(e.Channel, e.Device, e.TestData));
        }

        private void DaliDeviceEmergenycLevelsRead(object sender, EmergencyLevelEventArgs e)
        {
            this._emergencyOverviews[e.Channel].OnEmergencyLevels(e.Channel, e.DeviceOffset, e.Levels);
        }

        private void DaliDeviceEmergencyCapableRead(object sender, CommunicationEvent e)
        {
            // The ids from the reading are handed to that channel's overview.
            this._emergencyOverviews[e.Channel].ManageItems(e.Channel, e.UsedDevicesIds);
        }

        private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            // The selected index is cast to byte and used as the output to refresh.
            this._daliDevice.ScheduleCyclicRefreshOfEmergencyDevices((byte)e.SelectedIndex);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The recently selected output is restored before the refresh is scheduled, so the
            // refresh targets that output.
            this.OutputsViewModels.SelectedIndex = this._daliDevice.RecentlySelectedOutput;
            this._daliDevice.ScheduleCyclicRefreshOfEmergencyDevices((byte)this.OutputsViewModels.SelectedIndex);
            foreach (var emergencyOverviewViewModel in this._emergencyOverviews)
            {
                // Every overview is activated, not only the selected one.
                emergencyOverviewViewModel.IsActive = true;
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            foreach (var emergencyOverviewViewModel in this._emergencyOverviews)
            {
                emergencyOverviewViewModel.IsActive = false;
            }
        }

        /// <summary>
        /// Forwards the name to the overview of the given channel, which must be below
        /// NumberOfDaliOutputs.
        /// </summary>
        public void SetSlaveName(byte channel, int slave, string name)
        {
            this._emergencyOverviews[channel].SetSlaveName(channel, slave, name);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.OutputsViewModels.SelectedIndexChangedEvent -= this.OutputsViewModelsSelectedIndexChangedEvent;

            _daliDevice.EmergencyCapableRead -= this.DaliDeviceEmergencyCapableRead;
            _daliDevice.EmergenycLevelsRead -= this.DaliDeviceEmergenycLevelsRead;
            _daliDevice.EmergencyTestStatusRead -= this.DaliDeviceEmergencyTestStatusRead;
            _daliDevice.EmergencyTestResultRead -= this.DaliDeviceEmergencyTestResultRead;
            _daliDevice.EmergencyCapabilitiesRead -= this.DaliDeviceEmergencyCapabilitiesRead;
            _daliDevice.LampFailuresRead -= this.LampFailuresRead;

            // Only overviews implementing IDisposable are disposed; the null-conditional call
            // skips the rest.
            foreach (var emergencyOverviewViewModel in this._emergencyOverviews)
            {
                (emergencyOverviewViewModel as IDisposable)?.Dispose();
            }
        }
    }
}
