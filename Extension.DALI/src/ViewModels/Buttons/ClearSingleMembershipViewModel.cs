/*
 * Clears the memberships of whichever tile is selected in the parent. For a selected address it
 * removes that address from all its groups; for a selected group it removes all addresses from
 * that group. Which case applies also drives the tooltip and which of two cross icons is visible.
 * The button is enabled only with a selected tile in configuration mode, and both kinds of clear
 * ask for confirmation first and then write on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.Buttons
{
    public class ClearSingleMembershipViewModel : ClearButtonViewModelBase
    {
        private bool _isAddressSelected;
        /// <summary>
        /// Setting this updates the tooltip and swaps the two cross visibilities. True shows
        /// GroupsCrossVisibility and collapses BallastsCrossVisibility; false does the reverse.
        /// </summary>
        public bool IsAddressSelected
        {
            get => _isAddressSelected;
            set
            {
                if (_isAddressSelected == value) return;
                _isAddressSelected = value;
                OnPropertyChanged(nameof(IsAddressSelected));
                SetToolTip(IsAddressSelected);
                BallastsCrossVisibility = _isAddressSelected ? Visibility.Collapsed : Visibility.Visible;
                GroupsCrossVisibility = _isAddressSelected ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(nameof(BallastsCrossVisibility));
                OnPropertyChanged(nameof(GroupsCrossVisibility));
            }
        }

        public Visibility BallastsCrossVisibility { get; private set; }

        public Visibility GroupsCrossVisibility { get; private set; }

        public ClearSingleMembershipViewModel(AddressesAndGroupsViewModel parent, IMessageBoxService messageBox,IEventAggregator eventAggregator, ISimulationMode simulationMode = null) : base(parent, messageBox,eventAggregator, simulationMode)
        {
            parent.PropertyChanged += (sender, args) =>
            {
                // Reacts only to the parent's HasSelelectedTile change. A null
                // CurrentSelectedAddress switches to the group case.
                if (args.PropertyName != GetPropertyName(() => Parent.HasSelelectedTile)) return;
                Enable();
                IsAddressSelected = Parent.CurrentSelectedAddress != null;
            };
            // The field starts false, so this assignment runs the setter and sets the initial
            // tooltip and visibilities for the address case.
            IsAddressSelected = true;
        }

        /// <summary>
        /// Also runs from the base class's IsConfigurationMode handler, so both parent properties
        /// feed this one rule.
        /// </summary>
        public override void Enable() => IsEnabled = Parent.HasSelelectedTile && Parent.IsConfigurationMode;
        protected override void Clear()
        {
            // Each helper returns at once on null, so only the selected kind is cleared. If both
            // were non-null, both would prompt in turn.
            ClearAddress(Parent.CurrentSelectedAddress);
            ClearGroup(Parent.CurrentSelectedGroup);
        }

        private void ClearAddress(TileViewModel address)
        {
            if (address == null) return;
            var groups = GetGroups(address);
            // With no groups to clear, the user is informed and nothing is written or deselected.
            if (!groups.Any())
            {
                MessageBoxService.ShowInformation((string)LocalizableStrings.Messages["ThisBallastHasNoGroupMemberships"], string.Empty,true);
                return;
            }

            if (ShowAllGroupMembershipsWillBeClearedMessage() != MessageBoxResult.Yes)
                return;
            ExecuteInBackground(() =>
                {
                    groups.ForEach(i =>
                    {
                        // Uses the overload that takes only the group, once per group found for
                        // this address.
                        Parent.AddRemoveAddressToGroup(i,true);
                    });
                    Parent.DeselectCurrentTile();
                }
            ,null);//Background operation required since all the devices have to be written one-by-one, This operation is quite time consuming.
        }

        private void ClearGroup(GroupViewModel group)
        {
            if (group == null) return;
            var addresses = group.Addresses;
            // The emptiness check reads the live collection. The copy iterated in the background
            // is taken later, when the task runs.
            if (!addresses.Any())
            {
                MessageBoxService.ShowInformation((string)LocalizableStrings.Messages["ThisGroupHasNoBallasts"], string.Empty,true);
                return;
            }

            if (ShowAllAddressesWillBeClearedMessage() != MessageBoxResult.Yes) return;
            ExecuteInBackground(()=>
                {
                    addresses.ToList().ForEach(i =>
                    {
                        // Each id is resolved to its tile through Parent.Addresses before the
                        // call.
                        Parent.AddRemoveAddressToGroup(Parent.Addresses[i],true);
                    });
                    Parent.DeselectCurrentTile();
                }
            ,null);//Background operation required since all the devices have to be written one-by-one, This operation is quite time consuming.
        }

        private MessageBoxResult ShowAllAddressesWillBeClearedMessage()
        {
            var message = (string)LocalizableStrings.Messages["AllBallastsOfThisGroupWillBeRemoved"] + System.Environment.NewLine + LocalizableStrings.Messages["AreYouSure"]?.ToString();
            var caption = (string)LocalizableStrings.Messages["RemoveAllBallastsOfASingleGroup"];
            // Unlike the other prompt, this one uses the Asterisk icon. No is still the default
            // result.
            return MessageBoxService.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.No);
        }

        private MessageBoxResult ShowAllGroupMembershipsWillBeClearedMessage()
        {
            var message = (string)LocalizableStrings.Messages["AllGroupMembershipsOfThisBallastsWillBeCleared"] + System.Environment.NewLine + LocalizableStrings.Messages["AreYouSure"]?.ToString();
            var caption = (string)LocalizableStrings.Messages["ClearAllGroupMembershipsOfASingleBallast"];
            return MessageBoxService.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }

        /// <summary>
        /// Returns the groups whose Addresses contain the tile's Id, skipping the last group when
        /// AutoAssignmentToLastGroup is set. So an address in group A and the last group yields
        /// only A, and one only in the last group yields an empty list and the no-memberships
        /// message.
        /// </summary>
        private List<GroupViewModel> GetGroups(TileViewModel address)
        {
            if (!Parent.AutoAssignmentToLastGroup)
                return Parent.Groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
            return Parent.Groups.Where(i => i.Addresses.Contains(address.Id) && !i.IsTheLastGroup).ToList();
        }

        private void SetToolTip(bool isAddressSelected)
        {
            ToolTip = (string)(isAddressSelected
                ? LocalizableStrings.Messages["ClearAllGroupMembershipsOfASingleBallast"]
                : LocalizableStrings.Messages["RemoveAllBallastsOfASingleGroup"]);
        }


      
    }
}
