/*
 * Groups the energy overview, output view and group view under one tab and passes enter, leave and
 * selection changes on to them. Entering adds the device's revoke menu, clears cyclic telegrams,
 * enters the selected view and shows the energy help page; leaving tells the selected view to
 * leave, removes the menu and clears telegrams again.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using lanleLor.Base.Interfaces;
using Extension.Elvotix.Model;

namespace Extension.Elvotix.ViewModels.Energy
{
    public class EnergyTab : TabViewModel
    {
        public EnergyTab(SasDevice device, IOutputsProvider outputsProvider,
            IGroupsProvider groupsProvider,
            ISahParameterServices  parameterServices,
            IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService
            ) : base(device)
        {
            Caption = LocalizableStrings.Messages["EnergyFunction"].ToString();

            // The list order sets the order of the sub-tabs, with the overview first.
            Items = new List<TabItemViewModel>
            {
                new EnergyOverview(device,  outputsProvider,groupsProvider, parameterServices),
                new EnergyOutputs(device,outputsProvider,parameterServices,eventAggregator,messageBoxService),
                new EnergyGroups(device,groupsProvider,parameterServices,eventAggregator,messageBoxService)
            };
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Device.AddRevokeMenu();
            Device.ClearCyclicalTelegrams();

            SelectedItem?.OnEnter();
            Device.DisplayHelp(HelpPage.Energy);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            SelectedItem?.OnLeave();
            Device.RemoveRevokeMenu();
            Device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// Telegrams are cleared before the old view leaves and the new one enters, so requests
        /// started by the old view stop before the new view sends its own.
        /// </summary>
        public override void OnSelectedItemChanged(TabItemViewModel oldItem, TabItemViewModel newItem)
        {
            Device.ClearCyclicalTelegrams();
            oldItem?.OnLeave();
            newItem?.OnEnter();
        }
    }
}
