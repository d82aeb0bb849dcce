/*
 * Resets either the selected ballast or every ballast in the selected group on the parent's
 * channel, each after its own confirmation. The constructor listens for the parent's
 * HasSelelectedTile change to recompute whether the button is enabled and which tooltip it shows.
 * The resets themselves run through ExecuteInBackground.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Linq;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.ViewModels.Buttons
{
	public class ResetSingleMembershipViewModel : ClearButtonViewModelBase
	{
		private readonly IDaliDevice _daliDevice;
		public ResetSingleMembershipViewModel(AddressesAndGroupsViewModel parent, IDaliDevice daliDevice,
			IMessageBoxService messageBox, IEventAggregator eventAggregator, ISimulationMode simulationMode = null) :
			base(parent, messageBox, eventAggregator, simulationMode)
		{
			_daliDevice = daliDevice;
			parent.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName != GetPropertyName(() => Parent.HasSelelectedTile))
				{
					return;
				}
				Enable();
				SetToolTip();
			};
			SetToolTip();
		}

		public override void Enable()
		{
			IsEnabled = Parent.HasSelelectedTile && Parent.IsConfigurationMode && !Parent.HasLastGroupSelected();
		}

		protected override void Clear()
		{
			// Both overloads are called, and each returns at once on null, so only the selected
			// kind of tile is reset; each asks for its own confirmation.
			Clear(Parent.CurrentSelectedAddress);
			Clear(Parent.CurrentSelectedGroup);
		}

		private void Clear(DeviceAddressViewModel address)
		{
			if (address == null)
			{
				return;
			}
			var msg = LocalizableStrings.Messages["ThisBallastWillBeResetted"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["ResetASingleBallast"];
			if (MessageBoxService.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}
			ExecuteInBackground(() =>
			{
				// The address Id is sent to the device as a byte. The address is then taken out of
				// every group and the tile deselected.
				_daliDevice.ResetBallast(Parent.Channel, (byte)address.Id);
				Parent.RemoveAddressFromAllGroups(address, false);
				Parent.DeselectCurrentTile();
			});
		}

		private void Clear(GroupViewModel group)
		{
			if (group == null)
			{
				return;
			}
			var msg = LocalizableStrings.Messages["AllBallastsOfThisGroupWillBeResetted"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["ResetAllBallastsOfASingleGroup"];
			if (MessageBoxService.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}
			ExecuteInBackground(() =>
			{
				// Iterates a copy of the group's address numbers, so changes that
				// AddRemoveAddressToGroup makes to that collection do not disturb the loop. Each
				// number indexes the parent's Addresses and is also sent, as a byte, to
				// ResetBallast.
				group.Addresses.ToList().ForEach(i =>
				{
					Parent.AddRemoveAddressToGroup(Parent.Addresses[i], false);
					_daliDevice.ResetBallast(Parent.Channel, (byte)i);
				});
				Parent.DeselectCurrentTile();
				_daliDevice.RefreshAfterResetingBallast(Parent.Channel);
			});
		}

		private void SetToolTip()
		{
			var givenAddress = Parent.CurrentSelectedAddress != null;
			// Shows the single-ballast text when an address is selected, and the group text
			// otherwise, including when nothing is selected.
			ToolTip = givenAddress ? (string)LocalizableStrings.Messages["ResetASingleBallast"] : (string)LocalizableStrings.Messages["ResetAllBallastsOfASingleGroup"];
		}
	}
}
