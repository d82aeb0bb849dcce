/*
 * Drives the summary tab that lists every channel as a compact output view and shows the optional
 * extra power supply. The constructor builds the output list from the channel instance count and
 * sets the supply's visibility, its status and whether outputs are enabled. Afterwards the parent
 * routes device, channel and state data to the Update overloads, and channel and state updates
 * reach the output at the data's channel index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.Aax.ViewModels.Outputs;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;

using Microsoft.Practices.Prism;

namespace lanleLor.Aax.ViewModels
{
    public class OverviewViewModel : TabItemViewModelBase
    {
        private readonly IHelpDisplayer _helpDisplayer;

        private readonly IAaxDevice _device;
        /// <summary>
        /// One entry per channel instance in index order, so a channel index is also a position
        /// here.
        /// </summary>
        private readonly ObservableCollection<SimpleOutputViewModel> _outputs = new ObservableCollection<SimpleOutputViewModel>();

        private Status _powerSupplyStatus;

        public Status PowerSupplyStatus
        {
            get => _powerSupplyStatus;
            private set
            {
                _powerSupplyStatus = value;
                OnPropertyChanged(nameof(PowerSupplyStatus));
            }
        }

        public Visibility PowerSupplyVisibility { get; }

        public IEnumerable<SimpleOutputViewModel> Outputs => _outputs;

        private bool _outputsAreEnabled;
        public bool OutputsAreEnabled
        {
            get => _outputsAreEnabled;
            private set
            {
                _outputsAreEnabled = value;
                OnPropertyChanged(nameof(OutputsAreEnabled));
            }
        }

        public OverviewViewModel(IAaxDevice device, IHelpDisplayer helpDisplayer)
        {
            _device = device;
            Caption = LocalizableStrings.Instance["All"];
            _helpDisplayer = helpDisplayer;

            // Outputs whose type is Unused are listed but disabled.
            _outputs.AddRange(Enumerable
                .Range(0, device.ReadConfigOverview.NumberOfChannelInstances)
                .Select(outputIndex =>
                    new SimpleOutputViewModel(outputIndex, device.GetOutputType(outputIndex), device)
                    {
                        IsEnabled = device.GetOutputType(outputIndex) != SignalType.Unused
                    })
                .ToArray());

            PowerSupplyVisibility = device.HasAdditionalPowerSupply
                ? Visibility.Visible
                : Visibility.Collapsed;

            // With an extra supply, outputs are enabled only if its status was Ok when this tab
            // was built; without one, they are always enabled.
            if (device.HasAdditionalPowerSupply)
            {
                // Any status other than AnalogError.Ok counts as NotOk here.
                PowerSupplyStatus = device.PowerSupplyStatus == AnalogError.Ok
                    ? Status.Ok
                    : Status.NotOk;
                OutputsAreEnabled = PowerSupplyStatus == Status.Ok;
                return;
            }

            OutputsAreEnabled = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The help page depends on device type: AAA gets its own page and every other type
            // gets the Aas page.
            _helpDisplayer.DisplayHelp(_device.DeviceType == Model.DeviceType.AAA
                ? _helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Aax.Help.AaaHelpOverview_{0}.html")
                : _helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Aax.Help.AasHelpOverview_{0}.html"));
            // Asks the device to refresh general data cyclically.
            _device.ScheduleCyclicRefreshOfGeneralData();
        }

        public void Update(RdDevDataBase devData)
        {
            // Here only AnalogError.Error counts as NotOk, and OutputsAreEnabled keeps the value
            // set in the constructor.
            PowerSupplyStatus = devData.MainsError == AnalogError.Error ? Status.NotOk : Status.Ok;
        }

        public void Update(AaxChannelData channelData)
        {            
            // Indexes past the last output are ignored, e.g. index 4 when there are four outputs.
            if (channelData.ChannelIndex >= _outputs.Count)
            {
                return;
            }

            _outputs.ElementAt(channelData.ChannelIndex).Update(channelData);
        }

        public void Update(RdStateData stateData)
        {           
            // Same bounds rule as for channel data.
            if (stateData.ChannelIndex >= _outputs.Count)
            {
                return;
            }

            _outputs.ElementAt(stateData.ChannelIndex).Update(stateData);
        }
    }
}
