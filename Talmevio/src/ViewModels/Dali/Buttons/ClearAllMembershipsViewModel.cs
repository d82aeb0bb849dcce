/*
 * Removes every lamp from every group after a Yes/No prompt, running the removals on a background
 * task through the shared clear-button base and deselecting the current tile afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Talmevio.Communication;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public class ClearAllMembershipsViewModel : ClearButtonViewModelBase
    {
        public ClearAllMembershipsViewModel(DaliAddressesAndGroupsViewModel parent, IMessageBoxService messageBox, 
            IEventAggregator eventAggregator, ISimulationMode simulationMode, DaliCommandsManager commandsManager,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider)
            : base(parent, messageBox, eventAggregator, simulationMode, commandsManager, propertiesToBeRefreshedProvider)
        {
            ToolTip = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfAllBallasts"];
        }

        protected override void Clear()
        {
            if (WarnUser() != MessageBoxResult.Yes)
            {
                return;
            }
            // With automatic assignment to the last group on, that group is left out, so its
            // memberships stay; the list is taken on the calling thread before the background work
            // starts.
            var groups = Parent.AutoAssignmentToLastGroup
                ? Parent.Groups.Where(i => !i.IsTheLastGroup).ToList()
                : Parent.Groups.ToList();

            ExecuteInBackground(() =>
            {
                groups.ForEach(i =>
                {
                    // Addresses are copied with ToList before the loop, since each removal call
                    // may change the group's own address collection while it is being walked.
                    i.Addresses.ToList().ForEach(address => Parent.AddRemoveAddressToGroup(Parent.Addresses[address], i, true));
                });
                Parent.DeselectCurrentTile();
            }, null);
        }

        private MessageBoxResult WarnUser()
        {
            var message = LocalizableStrings.Messages["AllGroupMembershipsOfAllBallastsWillBeCleared"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
            var title = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfAllBallasts"];
            // Default No means closing the dialog counts as a refusal.
            return MessageBoxService.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }
    }
}
