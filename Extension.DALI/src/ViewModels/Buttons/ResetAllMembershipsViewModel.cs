/*
 * Resets every ballast on the parent's channel once the user confirms. It then marks the
 * previously known addresses as unknown, removes them from all groups and refreshes the channel.
 * The device work runs on a background task, and the finally block lowers the busy indicator
 * whether the reset succeeds or fails.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.ViewModels.Buttons
{
	public class ResetAllMembershipsViewModel : ClearButtonViewModelBase
	{
		private readonly IDaliDevice _daliDevice;

		public ResetAllMembershipsViewModel(AddressesAndGroupsViewModel parent, IDaliDevice daliDevice,
			IMessageBoxService messageBox, IEventAggregator eventAggregator,
			ISimulationMode simulationMode = null) :
			base(parent, messageBox, eventAggregator, simulationMode)
		{
			_daliDevice = daliDevice;
			ToolTip = (string)LocalizableStrings.Messages["ResetAllBallasts"];
		}

		protected override async void Clear()
		{
			if (WarnUser() != MessageBoxResult.Yes)
			{
				return;
			}

			try
			{
				await Task.Run(() =>
				{
					EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);

					// ToList takes the snapshot before the reset. The Where filter is lazy, and
					// each matching address is set to Unknown inside the loop below.
					var addressesNotYetCleared = Parent.Addresses.Where(i => i.LampStatus != LampStatus.Unknown).ToList();
					_daliDevice.ResetAllBallasts(Parent.Channel);
					addressesNotYetCleared.ForEach(e =>
					{
						e.LampStatus = LampStatus.Unknown;
						Parent.RemoveAddressFromAllGroups(e, false);
					});
					_daliDevice.RefreshAll(Parent.Channel);

				});
				// Runs after the background work. An exception from the task is rethrown by the
				// await, which skips this call and goes to the catch.
				_daliDevice.ScheduleCyclicRefreshOfDaliOutputData(Parent.Channel);
			}
			catch (Exception ex)
			{
				MessageBoxService.Show(ex.Message, (string)LocalizableStrings.Messages["ResetAllBallasts"], MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
			}
			finally
			{
				EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
			}
		}

		private MessageBoxResult WarnUser()
		{
			var msg = LocalizableStrings.Messages["AllBallastsWillBeResetted"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["ResetAllBallasts"];
			return MessageBoxService.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
		}

	}
}
