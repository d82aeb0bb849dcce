/*
 * Asks the user to confirm, then removes every address from each group of the parent view model on
 * a background task and deselects the current tile. When AutoAssignmentToLastGroup is set, the
 * last group is left untouched.
 */
using System.Linq;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.Buttons
{
    public class ClearAllMembershipsViewModel : ClearButtonViewModelBase
    {
        public ClearAllMembershipsViewModel(AddressesAndGroupsViewModel parent, IMessageBoxService messageBox, IEventAggregator eventAggregator, ISimulationMode simulationMode = null, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider = null) : base(parent, messageBox,eventAggregator,simulationMode)
        {
            ToolTip = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfAllBallasts"];
        }

        protected override void Clear()
        {
            if (WarnUser() != MessageBoxResult.Yes)
                return;
            // The group list is captured on the calling thread before the task starts, so the
            // background work iterates this snapshot. With auto-assignment on, the last group
            // keeps its members.
            var groups = Parent.AutoAssignmentToLastGroup ? Parent.Groups.Where(i => !i.IsTheLastGroup).ToList() : Parent.Groups.ToList();
            ExecuteInBackground(() =>
            {
                groups.ForEach(i =>
                {
                    // Each group's address ids are copied to a list before iterating, and each id
                    // is resolved to its tile through Parent.Addresses.
                    i.Addresses.ToList().ForEach(address => { Parent.AddRemoveAddressToGroup(Parent.Addresses[address], i,true); });
                });
                Parent.DeselectCurrentTile();
            }, null); //Background operation required since all the devices have to be written one-by-one. This operation is quite time consuming.
        }

        private MessageBoxResult WarnUser()
        {
            var message = (string)LocalizableStrings.Messages["AllGroupMembershipsOfAllBallastsWillBeCleared"] + System.Environment.NewLine + LocalizableStrings.Messages["AreYouSure"]?.ToString();
            var caption = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfAllBallasts"];
            // No is the default result, so clearing proceeds only on an explicit Yes.
            return MessageBoxService.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }
    }
}
