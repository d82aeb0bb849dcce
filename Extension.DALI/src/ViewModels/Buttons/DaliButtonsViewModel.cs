/*
 * Backs the command buttons for one DALI output channel, the one given by the parent's Channel.
 * The constructor turns the device's capabilities and the channel's auto-addressing flag into
 * visibilities and DaliButtonsProperties. It wires each command to a device call or a child view
 * model, and subscribes to ChannelStatusRead so that later status reports for this channel keep
 * those properties current; Dispose removes the subscription. Longer device operations run on
 * background tasks bracketed by BusyIndicatorEvent publications of true, then false. The
 * membership clear/reset view models and the new-addressing view model share the same parent,
 * device and services.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels.BinarySearch;
using Extension.DALI.Localization;

namespace Extension.DALI.ViewModels.Buttons
{
	public class DaliButtonsViewModel : ViewModelBase
	{
		private readonly AddressesAndGroupsViewModel _parent;
		private readonly IEventAggregator _eventAggregator;
		private readonly IMessageBoxService _messageBoxService;
		private readonly IDaliDevice _daliDevice;

		/// <summary>
		/// This is assigned only when the device cannot clear the monitoring flag. Otherwise it
		/// keeps the default Visibility value, which is Visible.
		/// </summary>
		public Visibility ClearMonitoringOperationVisibility { get; }

		public Visibility GroupsOperationsVisibility { get; }
		public Visibility SavePersistentVariablesVisibility { get; }
		public IDaliDevice Device { get; }

		public DaliButtonsViewModel(AddressesAndGroupsViewModel parent, IDaliDevice daliDevice,
			IEventAggregator eventAggregator, IMessageBoxService messageBoxService, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider, LightDeviceSettings lightDeviceSettings)
		{
			Device = daliDevice;
			_parent = parent;
			_eventAggregator = eventAggregator;
			_messageBoxService = messageBoxService;
			DaliButtonsProperties = new DaliButtonsProperties();
			// A device reporting zero groups per output hides all group operations.
			GroupsOperationsVisibility = daliDevice.NumberOfGroupsPerOutput == 0 ? Visibility.Collapsed : Visibility.Visible;
			SavePersistentVariablesVisibility = daliDevice.Capabilities.HasSavePersistentVariables ? Visibility.Visible : Visibility.Collapsed;
			// The channel number is used as a position in the Outputs sequence. The two addressing
			// flags are always opposites, and SetChannelStatus keeps them that way.
			DaliButtonsProperties.IsAutomaticAddressingEnabled = daliDevice.Outputs.ElementAt(parent.Channel).AutomaticAddressingActive;
			DaliButtonsProperties.IsNewAddressingOrResettingEnabled = !daliDevice.Outputs.ElementAt(parent.Channel).AutomaticAddressingActive;

			if (!daliDevice.Capabilities.CanClearMonitoringFlag)
			{
				ClearMonitoringOperationVisibility = Visibility.Collapsed;
			}

			UseGatewayValuesCommand = new DelegateBasedCommand(UseGatewayValues);
			UseDaliDeviceValuesCommand = new DelegateBasedCommand(UseBallastValues);
			DetectBallastsCommand = new DelegateBasedCommand(async () => await SetDaliDeviceMonitoring());
			ClearDaliMonitoringCommand = new DelegateBasedCommand(async () => await ClearDaliDeviceMonitoring());
			AcknowledgeFaultsCommand = new DelegateBasedCommand(AcknowledgeFaults);
			StartNewAddressing = new DelegateBasedCommand(() => NewAddressing.Start());
			// Switches the whole channel by broadcast: true sends level 255 and false sends 0.
			SetChannelValueCommand =
				new DelegateBasedCommand<bool>(onOrOff => daliDevice.SendBroadcastTelegram(parent.Channel, (byte)(onOrOff ? 255 : 0)));
			BroadcastConverterIdentification =
				new DelegateBasedCommand(() => daliDevice.BroadcastConverterIdentification(parent.Channel, 255, ResetMode.ConverterReset));
			SavePersistentVariablesCommand = new DelegateBasedCommand(SendPersistentVariables);
			ClearSingleMembership = new ClearSingleMembershipViewModel(parent, messageBoxService, eventAggregator);
			ClearAllMemberships = new ClearAllMembershipsViewModel(parent, messageBoxService, eventAggregator, propertiesToBeRefreshedProvider: propertiesToBeRefreshedProvider);
			ResetAllMemberships = new ResetAllMembershipsViewModel(parent, daliDevice, messageBoxService, eventAggregator);
			NewAddressing = new DaliStartNewAddressingViewModel(parent.Channel, daliDevice, eventAggregator, messageBoxService);
			ResetSingleMembership = new ResetSingleMembershipViewModel(parent, daliDevice, messageBox: messageBoxService, eventAggregator: eventAggregator);
			// Each invocation builds a fresh BinarySearchViewModel and publishes it as
			// busy-indicator content, rather than reusing one instance.
			ShowBinarySearchCommand = new DelegateBasedCommand(() => eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
				.Publish(new BinarySearchViewModel(_parent.Channel, daliDevice, eventAggregator, parent)));

			GoMobileCommand = new DelegateBasedCommand(() => eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
				.Publish(new GoMobileViewModel(_daliDevice, _eventAggregator, parent, lightDeviceSettings)));

			_daliDevice = daliDevice;
			// The handler is removed in Dispose. While it stays subscribed, the device's event
			// holds a reference to this view model.
			_daliDevice.ChannelStatusRead += DaliDeviceChannelStatusRead;
		}

		private void DaliDeviceChannelStatusRead(object sender, ChannelStatus cs)
		{
			// Reports for other channels of the same device are ignored.
			if (cs.ChannelNumber != _parent.Channel)
			{
				return;
			}
			SetChannelStatus(cs);
		}
		public DaliButtonsProperties DaliButtonsProperties { get; }

		public System.Windows.Input.ICommand UseGatewayValuesCommand { get; }
		public System.Windows.Input.ICommand UseDaliDeviceValuesCommand { get; }
		public System.Windows.Input.ICommand DetectBallastsCommand { get; }
		public System.Windows.Input.ICommand ClearDaliMonitoringCommand { get; }
		public System.Windows.Input.ICommand StartNewAddressing { get; }
		public System.Windows.Input.ICommand SetChannelValueCommand { get; }
		public System.Windows.Input.ICommand AcknowledgeFaultsCommand { get; }
		public System.Windows.Input.ICommand ShowBinarySearchCommand { get; }
		public System.Windows.Input.ICommand SavePersistentVariablesCommand { get; }
		public System.Windows.Input.ICommand GoMobileCommand { get; }
		public System.Windows.Input.ICommand BroadcastConverterIdentification { get; }

		public ClearSingleMembershipViewModel ClearSingleMembership { get; protected set; }
		public ClearAllMembershipsViewModel ClearAllMemberships { get; protected set; }
		public ResetSingleMembershipViewModel ResetSingleMembership { get; protected set; }
		public ResetAllMembershipsViewModel ResetAllMemberships { get; protected set; }
		public DaliStartNewAddressingViewModel NewAddressing { get; protected set; }

		private async Task SetOrClearDaliDeviceMonitoring(bool setOrClear)
		{
			_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
			// DetectBallasts runs before SearchSlaves. The flag passed through is true from
			// DetectBallastsCommand and false from ClearDaliMonitoringCommand.
			await Task.Run(() =>
			{
				_parent.DetectBallasts();
				_daliDevice.SearchSlaves(_parent.Channel, setOrClear);
			});
			// Runs after the await. Every address is marked Assigned if it belongs to any group
			// and Unassigned otherwise, before the busy indicator is lowered.
			foreach (var d in _parent.Addresses)
			{
				d.SlaveModeState = d.BelongsToAnyGroup ? SlaveMode.Assigned : SlaveMode.Unassigned;
			}
			_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
		}

		private void ResolveConflict(SolutionMode solutionMode)
		{
			// The busy flag is raised inside the task. The continuation runs whether
			// ResolveConflicts completes or throws, so the indicator is lowered in either case.
			new TaskFactory().StartNew(() =>
			{
				_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
				_daliDevice.ResolveConflicts(_parent.Channel, solutionMode);
			}).ContinueWith(t =>
			{
				_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
			});
		}

		public void UseBallastValues()
		{
			var msg = LocalizableStrings.Messages["TheBallastValuesWillBeUsedToSolveConflicts"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["UseBallastValues"];
			if (_messageBoxService.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
			{
				// The dialog defaults to No, so only an explicit Yes acts; the ballast-values
				// choice maps to SolutionMode.RemanufactureDevices.
				ResolveConflict(SolutionMode.RemanufactureDevices);
			}
		}

		public void UseGatewayValues()
		{
			var msg = LocalizableStrings.Messages["TheGatewayValuesWillBeUsedToSolveConflicts"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["UseGatewayValues"];
			if (_messageBoxService.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
			{
				// The gateway-values choice maps to SolutionMode.AssignNewShortAddresses.
				ResolveConflict(SolutionMode.AssignNewShortAddresses);
			}
		}

		public async Task SetDaliDeviceMonitoring()
		{
			await SetOrClearDaliDeviceMonitoring(setOrClear: true);
		}

		private async Task ClearDaliDeviceMonitoring()
		{
			await SetOrClearDaliDeviceMonitoring(setOrClear: false);
		}

		private void AcknowledgeFaults()
		{
			Device.AcknowledgeFault(_parent.Channel);
		}

		private void SendPersistentVariables()
		{
			Device.SavePersistentVariables(_parent.Channel);
		}

		private void SetChannelStatus(ChannelStatus channelStatus)
		{
			DaliButtonsProperties.IsAutomaticAddressingEnabled = channelStatus.AutoAddressingEnabled;
			DaliButtonsProperties.IsNewAddressingOrResettingEnabled = !channelStatus.AutoAddressingEnabled;
			DaliButtonsProperties.MoreThan64DevicesDetected = channelStatus.MoreThan64EvgsDetected;
			DaliButtonsProperties.AtLeastOneDeviceIsBurningIn = channelStatus.BurnInStatus;
			DaliButtonsProperties.BallastWithouthShortAddressDetected = channelStatus.BallastWithoutShortAddressDetected;
			DaliButtonsProperties.HasUnacknowledgedErrors = channelStatus.FaultsToAcknowledgePresent;
			DaliButtonsProperties.ConflictInDeviceTypeDetected = channelStatus.DeviceTypeConflictsDetected;
			DaliButtonsProperties.StandbyShutdownActive = channelStatus.StandbyShutdownActive;

			// The message and flag arrays are index-aligned: position 0 is the aux voltage failure
			// and position 1 is the DALI voltage failure.
			var errorsMessages = new[] { LocalizableStrings.Messages["AuxVoltageFail"].ToString(), LocalizableStrings.Messages["DaliVoltageFail"].ToString() };
			var errors = new[] { channelStatus.AuxVoltageFail, channelStatus.DaliVoltageFail };

			// With neither failure, the localized "No" text is shown and the error flag is
			// cleared.
			if (!channelStatus.AuxVoltageFail && !channelStatus.DaliVoltageFail)
			{
				DaliButtonsProperties.CurrentDaliError = LocalizableStrings.Messages["No"].ToString();
				DaliButtonsProperties.HasSomeDaliError = false;
				return;
			}

			// Pairs each flag with its index, keeps the set flags and joins their messages. For
			// example, aux false and DALI true yields only the DALI message, while both true
			// yields the two messages separated by a comma.
			DaliButtonsProperties.CurrentDaliError = string.Join(",", errors.Select((b, i) => new
			{
				Error = b,
				Iterator = i
			}).Where(tmpInstance => tmpInstance.Error)
			.Select(tmpInstance => errorsMessages[tmpInstance.Iterator]));
			DaliButtonsProperties.HasSomeDaliError = true;
		}

		public void CheckIfHasOverlappingGroups()
		{
			// Any duplicate found by the parent counts as overlapping groups and also sets the
			// general groups error flag.
			DaliButtonsProperties.HasOverlappingGroups = _parent.FindDuplicates().Any();
			DaliButtonsProperties.HasGroupsError = DaliButtonsProperties.HasOverlappingGroups;
			DaliButtonsProperties.SetOverlappingGroupsCaption(false);
		}

		public override void Dispose()
		{
			base.Dispose();
			_daliDevice.ChannelStatusRead -= DaliDeviceChannelStatusRead;
		}
	}
}
