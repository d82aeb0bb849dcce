/*
 * Resets either the selected ballast or every ballast of the selected group, depending on which
 * tile is selected. The button follows the parent's selection: whenever HasSelelectedTile changes,
 * it re-evaluates whether it is enabled and switches its tooltip between the single-ballast text
 * and the group text. Clear tries the address and then the group, and each overload does nothing
 * when its selection is null. After a Yes, the reset, the local group removal and the deselection
 * run in the background.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    using AddressesAndGroups;
    using Base.Interfaces;
    using Communication;
    using Extension.DALI.Interfaces;
    using Extension.DALI.Localization;
    using Microsoft.Practices.Prism.Events;
    using System.ComponentModel;
    using Base.Interfaces.Communication;
    using System.Collections.Generic;
    using System.Linq;
    using Base;

    public class ResetSingleMembershipViewModel : ClearButtonViewModelBase
    {
        private readonly ICommunicationController _communicationContoller;

        public ResetSingleMembershipViewModel(DaliAddressesAndGroupsViewModel parent,
            IMessageBoxService messageBox,
            IEventAggregator eventAggregator,
            ISimulationMode simulationMode,
            DaliCommandsManager commandsManager,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController) : base(parent, messageBox, eventAggregator, simulationMode, commandsManager, propertiesToBeRefreshedProvider)
        {
            _communicationContoller = communicationController;
            // Ignores every other property change and reacts only to a change of
            // HasSelelectedTile.
            parent.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
            {
                if (args.PropertyName != GetPropertyName(() => Parent.HasSelelectedTile))
                {
                    return;
                }

                Enable();
                SetToolTip();
            };
            // Sets the first tooltip, since the handler only fires on later changes.
            SetToolTip();
        }

        public override void Enable()
        {
            // Enabled only when a tile is selected, the parent is in configuration mode and the
            // last group is not the selected one.
            IsEnabled = Parent.HasSelelectedTile && Parent.IsConfigurationMode && !Parent.HasLastGroupSelected();
        }

        protected override void Clear()
        {
            Clear(Parent.CurrentSelectedAddress);
            Clear(Parent.CurrentSelectedGroup);
        }

        private void Clear(DaliAddressViewModel address)
        {
            if (address == null)
            {
                return;
            }

            if (MessageBoxService.Show(LocalizableStrings.Messages["ThisBallastWillBeResetted"] + System.Environment.NewLine + LocalizableStrings.Messages["AreYouSure"],
                (string)LocalizableStrings.Messages["ResetASingleBallast"],
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.No) !=
                                System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            ExecuteInBackground(() =>
            {
                // Resets the ballast first, then removes its memberships locally (false means no
                // group command is sent), then deselects the tile.
                CommandsManager.ResetBallast((byte)address.Id);
                Parent.RemoveAddressFromAllGroups(address, false);
                Parent.DeselectCurrentTile();
            });
        }

        private void Clear(DaliGroupViewModel group)
        {
            if (group == null)
            {
                return;
            }

            if (MessageBoxService.Show(LocalizableStrings.Messages["AllBallastsOfThisGroupWillBeResetted"] + System.Environment.NewLine + LocalizableStrings.Messages["AreYouSure"],
                (string)LocalizableStrings.Messages["ResetAllBallastsOfASingleGroup"],
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.No) !=
                System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            ExecuteInBackground(() =>
            {
                // Group.Addresses holds ids, and each id is used as an index into
                // Parent.Addresses. ToList copies the ids first, so the loop does not enumerate
                // the group's own list while memberships are being removed.
                group.Addresses.ToList().ForEach(i =>
                {
                      Parent.AddRemoveAddressToGroup(Parent.Addresses[i], false);
                      CommandsManager.ResetBallast((byte)i);
                  });
                Parent.DeselectCurrentTile();
                // Unlike the single-ballast path, the group path also schedules the post-reset
                // refresh operations for the channel and waits for them.
                IEnumerable<IOperationRequest> operationsToBeRefreshed = PropertiesToBeRefreshedProvider.GetOperationsToBeExecutedAfterResettingBallast(Parent.Channel);
                _communicationContoller.ScheduleAndWAitUntilAllExecuted(operationsToBeRefreshed, Priority.Normal);
            });
        }

        private void SetToolTip()
        {
            // Any selection other than an address, including none, shows the group text.
            bool tileIsDali = Parent.CurrentSelectedAddress != null;
            ToolTip = (string)(tileIsDali ? LocalizableStrings.Messages["ResetASingleBallast"] : LocalizableStrings.Messages["ResetAllBallastsOfASingleGroup"]);
        }
    }
}
