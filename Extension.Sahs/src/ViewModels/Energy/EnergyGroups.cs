/*
 * Energy page for groups, built on EnergyViewBase<Group> and the groups provider. It creates two
 * monitoring panels, included outputs and group status, and selects the first group.
 * InitializeRequests clears the charts, reads the group's monitoring parameters and hides the
 * sections that only outputs have. When energy consumption is enabled, it requests the total
 * energy, its start date and today's total in silent mode, then initializes both panels. A
 * read/write switch event is passed on to the group status panel. OnEnter and OnLeave start and
 * stop chart refreshing.
 */
namespace Extension.Elvotix.ViewModels.Energy
{
    using Communication.Services.Interfaces;

    using Devices;

    using Extension.Elvotix.Utils;

    using lanleLor.Base;
    using lanleLor.Base.Events;
    using lanleLor.Base.Interfaces;

    using Localization;

    using Microsoft.Practices.Prism.Events;

    using Model;

    using System.Linq;
    using System.Windows;

    public class EnergyGroups : EnergyViewBase<Group>
    {
        private IncludedOutputsViewModel _includedOutputsViewModel;

        public EnergyGroups(
            SasDevice device,
            IGroupsProvider groupsProvider,
            ISahParameterServices parameterServices,
            IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService)
            : base(device, groupsProvider, parameterServices, LocalizableStrings.Messages["Groups"].ToString(), LocalizableStrings.Messages["Groups"].ToString(), eventAggregator, messageBoxService)
        {
            // Kept in a field as well as in MonitoringAndSupervisionItem1, so that
            // OnSelectedEnergyItemChanged can push each new group into it.
            _includedOutputsViewModel = new IncludedOutputsViewModel(device);
            EventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            MonitoringAndSupervisionItem1 = _includedOutputsViewModel;
            MonitoringAndSupervisionItem2 = new MonitoringGroupStatusViewModel(device, parameterServices, this, messageBoxService);
            // FirstOrDefault gives null when the provider has no groups.
            SelectedEnergyItem = EnergyItems.FirstOrDefault();
        }

        private void OnSwitchToReadWriteEvent(bool e)
        {
            // The event payload is inverted: true turns editing off, false turns it on. Only the
            // group status panel is told.
            IsEnabled = !e;
            if (MonitoringAndSupervisionItem2 is MonitoringGroupStatusViewModel monitoringSupervisionGroupItem)
                monitoringSupervisionGroupItem.SetReadWriteMode(IsEnabled);
        }

        protected override void InitializeRequests()
        {
            // Charts are cleared and their series rebuilt before new requests, so data from the
            // previous group is not mixed in.
            ClearCharts();
            InitialazeSeriesCollection();

            Communication.Model.GroupMonitoring groupMonitoring = GroupMonitoringService.GetChannelGroupMonitoringParameters(SelectedEnergyItem.Index);

            IsEnergyConsumptionVisible = groupMonitoring.IsEnergyConsumptionFunctionEnabled ? Visibility.Visible : Visibility.Collapsed;
            // Intermediate meter, voltage/power factor and switching status exist only for
            // outputs, so they are always collapsed for groups.
            IsIntermediateMeterVisible = Visibility.Collapsed;
            IsVoltageAndPowerFactorVisible = Visibility.Collapsed;
            IsStatusSwitchingVisible = Visibility.Collapsed;

            if (groupMonitoring.IsEnergyConsumptionFunctionEnabled)
            {
                GroupMonitoringService.GetTotalEnergyConsumptionValue(SelectedEnergyItem.Index, data =>
                {
                    // The first four bytes are skipped. The next four are combined by
                    // BigEndian.Create and divided by 1000F, so a combined value of 12345 is shown
                    // as 12.345.
                    byte[] bytes = data.Skip(4).ToArray();
                    TotalEnergy = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                },
                ExecutionMode.Silent);

                GroupMonitoringService.GetTotalEnergyConsumptionDate(SelectedEnergyItem.Index, data =>
                {
                    // A last byte of 1 marks a valid start date; any other value shows "-".
                    bool flag = data.Last() == 1;
                    if (flag)
                    {
                        // Bytes 4 to 7 of the response hold the date passed to BitUtils.GetDate.
                        string totalEnergyConsumptionDate = BitUtils.GetDate(data.Skip(4).Take(4).ToArray());
                        TotalEnergyStartDate = $"Start {totalEnergyConsumptionDate}";
                    }
                    else
                    {
                        TotalEnergyStartDate = "-";
                    }
                }, ExecutionMode.Silent);

                GroupMonitoringService.GetTodayTotalEnergyConsumption(SelectedEnergyItem.Index, data =>
                {
                    byte[] bytes = data.Skip(4).ToArray();
                    TotalTodayEnergy = (BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]) / 1000F).ToString();
                },
                ExecutionMode.Silent);

                SelectedEnergyItem?.RefreshTotalEnergyMeter();
            }

            // The panels are initialized after the group's own requests have been issued.
            if (MonitoringAndSupervisionItem1 is IncludedOutputsViewModel includedOutputs)
                includedOutputs.Initialize();

            if (MonitoringAndSupervisionItem2 is MonitoringGroupStatusViewModel monitoringSupervisionGroupItem)
                monitoringSupervisionGroupItem.Initialize();
        }

        /// <summary>
        /// The base handler runs first, then the included-outputs panel gets the new group.
        /// </summary>
        protected override void OnSelectedEnergyItemChanged(Group selectedEnergyItem)
        {
            base.OnSelectedEnergyItemChanged(selectedEnergyItem);

            _includedOutputsViewModel.SelectedGroup = selectedEnergyItem;
        }

        /// <summary>
        /// Chart refreshing runs only while the page is shown; OnLeave stops it.
        /// </summary>
        public override void OnEnter()
        {
            StartRefreshingCharts();
        }

        public override void OnLeave()
        {
            StopRefreshingCharts();
        }
    }
}
