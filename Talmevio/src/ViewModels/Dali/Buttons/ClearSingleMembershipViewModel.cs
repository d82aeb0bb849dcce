/*
 * Clears the memberships of whichever tile is selected: for a lamp, all its groups; for a group,
 * all its lamps. Each path checks for empty input and asks for confirmation before removing in the
 * background. Handlers on the parent's tile-selection and configuration-mode changes keep
 * IsEnabled, the tooltip and the two cross icons in step with the selection.
 */
using System;
using System.Collections.Generic;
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
    public class ClearSingleMembershipViewModel : ClearButtonViewModelBase
    {
	    private bool _isAddressSelected;

	    /// <summary>
	    /// Switching to true shows the groups cross, hides the ballasts cross and uses the
	    /// single-ballast tooltip; false does the reverse.
	    /// </summary>
	    public bool IsAddressSelected
	    {
		    get { return _isAddressSelected; }
		    set
		    {
                if (_isAddressSelected == value)
                {
                    return;
                }
                _isAddressSelected = value;
                OnPropertyChanged(() => IsAddressSelected);

                SetToolTip(IsAddressSelected);

		        BallastsCrossVisibility = _isAddressSelected ? Visibility.Collapsed : Visibility.Visible;
                GroupsCrossVisibility = _isAddressSelected ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(() => BallastsCrossVisibility);
                OnPropertyChanged(() => GroupsCrossVisibility);
		    }
	    }

        public Visibility BallastsCrossVisibility { get; private set; }

        public Visibility GroupsCrossVisibility { get; private set; }

        public ClearSingleMembershipViewModel(DaliAddressesAndGroupsViewModel parent, IMessageBoxService messageBox,
            IEventAggregator eventAggregator, ISimulationMode simulationMode, DaliCommandsManager commandsManager,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider)
            : base(parent, messageBox, eventAggregator, simulationMode, commandsManager, propertiesToBeRefreshedProvider)
        {
            // Runs alongside the base handler; only a tile-selection change recomputes the enabled
            // state and whether a lamp rather than a group is selected.
            Parent.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != GetPropertyName(() => Parent.HasSelelectedTile))
                {
                    return;
                }
                Enable();
                IsAddressSelected = Parent.CurrentSelectedAddress != null;
            };
            // The field starts as false, so assigning true runs the setter and sets the tooltip
            // and both visibilities at construction.
            IsAddressSelected = true;
        }

        public override void Enable()
        {
            // Needs both a selected tile and configuration mode.
            IsEnabled = Parent.HasSelelectedTile && Parent.IsConfigurationMode;
        }

        /// <summary>
        /// Each helper returns at once for null, so only the selected lamp or group is acted on.
        /// </summary>
        protected override void Clear()
        {
            ClearAddress(Parent.CurrentSelectedAddress);
            ClearGroup(Parent.CurrentSelectedGroup);
        }

        private void ClearAddress(TileViewModel address)
        {
            if (address == null)
            {
                return;
            }

            // Groups are collected before the prompt, so an empty result shows a notice and no
            // confirmation.
            var groups = GetGroups(address);
            if (!groups.Any())
            {
                MessageBoxService.ShowInformation((string)LocalizableStrings.Messages["ThisBallastHasNoGroupMemberships"]);
                return;
            }

            if (ShowAllGroupMembershipsWillBeClearedMessage() != MessageBoxResult.Yes)
            {
                return;
            }

            ExecuteInBackground(() =>
            {
                groups.ForEach(i => Parent.AddRemoveAddressToGroup(i, true));
                Parent.DeselectCurrentTile();
            }, null);
        }

        private void ClearGroup(DaliGroupViewModel group)
        {
            if (group == null)
            {
                return;
            }
            // The group's live collection is kept; the copy is made with ToList inside the task,
            // when removal starts.
            var addresses = group.Addresses;
            if (!addresses.Any())
            {
                MessageBoxService.ShowInformation((string)LocalizableStrings.Messages["ThisGroupHasNoBallasts"]);
                return;
            }

            if (ShowAllAddressesWillBeClearedMessage() != MessageBoxResult.Yes)
            {
                return;
            }

            ExecuteInBackground(() =>
            {
                // Each stored id is looked up in the parent's address collection to get the lamp's
                // tile.
                addresses.ToList().ForEach(i => Parent.AddRemoveAddressToGroup(Parent.Addresses[i], true));
                Parent.DeselectCurrentTile();
            }, null);
        }

        private MessageBoxResult ShowAllAddressesWillBeClearedMessage()
        {
            var message = LocalizableStrings.Messages["AllBallastsOfThisGroupWillBeRemoved"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
            var title = (string)LocalizableStrings.Messages["RemoveAllBallastsOfASingleGroup"];
            // Default No; an explicit Yes is needed to go on.
            return MessageBoxService.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.No);
        }

        private MessageBoxResult ShowAllGroupMembershipsWillBeClearedMessage()
        {
            var message = LocalizableStrings.Messages["AllGroupMembershipsOfThisBallastsWillBeCleared"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
            var title = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfASingleBallast"]; 
            return MessageBoxService.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }

        /// <summary>
        /// Returns the groups whose address list holds this lamp's id, leaving out the last group
        /// when automatic assignment to it is on; for example a lamp in groups 1 and the last group
        /// yields only group 1.
        /// </summary>
        private List<DaliGroupViewModel> GetGroups(TileViewModel address)
        {
            return Parent.AutoAssignmentToLastGroup
                ? Parent.Groups.Where(i => i.Addresses.Contains(address.Id) && !i.IsTheLastGroup).ToList()
                : Parent.Groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
        }

        private void SetToolTip(bool isAddressSelected)
        {
            ToolTip = (string)(isAddressSelected
                ? LocalizableStrings.Messages["ClearAllGroupMembershipsOfASingleBallast"]
                : LocalizableStrings.Messages["RemoveAllBallastsOfASingleGroup"]);
        }
    }
}
