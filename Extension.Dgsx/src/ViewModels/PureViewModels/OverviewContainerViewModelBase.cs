/*
 * Base for overview tabs that show one DaliAllViewModel per DALI output of a DGSX device, each in
 * groups-and-slaves mode. Each output's caption combines the localized "Output" word with 'A'
 * offset by the output index. On entering the tab, it restores the device's recently selected
 * output and schedules cyclic overview refresh for it. Later selection changes reschedule refresh
 * for the new channel. Leaving the tab deactivates every output view, and Dispose removes the
 * selection handler.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.ViewModels;
using Extension.LightDevices.ViewModels;
using Extension.Dgsx.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System.Windows;
using lanleLor.Utils;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public abstract class OverviewContainerViewModelBase : TabItemViewModelBase
    {
        private readonly IDgsxDevice _daliDevice;

        public OutputsContainerViewModel OutputsViewModels { get; }

        protected OverviewContainerViewModelBase(IDgsxDevice daliDevice,
                                            IEventAggregator eventAggregator,
                                            IDispatcherService dispatcherService,
                                            IHelpDisplayer helpDisplayer)
        {
            _daliDevice = daliDevice;
            this.Caption = LocalizableStrings.Messages["Overview"].ToString();
            OutputsViewModels = new OutputsContainerViewModel();
            // The output index i is also the channel byte given to each view, so tab position and
            // channel stay aligned.
            for (int i = 0; i < daliDevice.NumberOfDaliOutputs; i++)
            {
                string outputCaption = $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(i)}";
                DaliAllViewModel content = new DaliAllViewModel(AllViewMode.GroupsAndSlaves, (byte)i, daliDevice, dispatcherService, eventAggregator, helpDisplayer);
                OutputsViewModels.Items.Add(new OutputContainerItem(outputCaption, content));
            }
            // Removed again in Dispose.
            OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;
        }

        private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            UpdateSelectedChannel((byte)e.SelectedIndex);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            OutputsViewModels.SelectedIndex = _daliDevice.RecentlySelectedOutput;
            UpdateSelectedChannel((byte)OutputsViewModels.SelectedIndex);
        }
        
        /// <summary>
        /// SelectedIndex is written only when it differs, so a call coming from the
        /// selection-change event doesn't set the same value again. Refresh is scheduled in either
        /// case.
        /// </summary>
        private void UpdateSelectedChannel(byte selectedChannel)
        {
            if (OutputsViewModels.SelectedIndex != selectedChannel)
            {
                OutputsViewModels.SelectedIndex = selectedChannel;
            }
            _daliDevice.ScheduleCyclicRefreshOfOverviewData(selectedChannel);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            // Every output's content is marked inactive and left, not only the selected one.
            foreach (var outputsViewModel in OutputsViewModels.Items)
            {
                outputsViewModel.Content.IsActive = false;
                outputsViewModel.Content?.OnLeave();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
            OutputsViewModels?.Dispose();
        }
    }
}
