/*
 * Builds one address tile per ballast slot of the output and runs drag-and-drop swapping of
 * ballasts between those tiles. StartDragging marks the parent's currently selected address as the
 * drop source, but only in configuration mode and only when that tile's lamp exists. Drop then
 * ends the drag, swaps lamp status and emergency-light flags between the source and the tile under
 * the mouse, and queues the device work on the dispatcher. The queued step sends the address
 * switch, publishes a swap event with both ids, sets the parent's refresh block and selects the
 * target.
 */
using System;
using System.Linq;

using Extension.DALI.Interfaces;

using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ExtensionMethods;

using Microsoft.Practices.Prism.Events;

using GlobalDispatcher = System.Windows.Threading.Dispatcher;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
	public class DaliAddressCollectionViewModel : CollectionViewModelBase<DaliAddressViewModel>
	{
		private readonly DaliCommandsManager _commandsManager;
		private readonly IEventAggregator _eventAggregator;
		private bool _isDragging;

		public DaliAddressesAndGroupsViewModel Parent { get; }

		public DaliAddressCollectionViewModel(DaliAddressesAndGroupsViewModel parent, DaliCommandsManager commandsManager,
											  IEventAggregator eventAggregator, IConfigurationProvider configurationProvider, bool addressesCanHaveName,
											  INewDaliGenerationCommunicationFilter communicationFilter)
		{
			_commandsManager = commandsManager;
			_eventAggregator = eventAggregator;
			Parent = parent;
			// Tile ids run from 0 to count-1, so a count of 0 leaves the collection empty.
			var count = parent.Description.DaliParams.BallastsPerOutput;
			Enumerable.Range(0, count).ToList().ForEach(i => Add(new DaliAddressViewModel((byte)i, Parent, configurationProvider, addressesCanHaveName, communicationFilter)));
		}

		public override string ToString() => $"IsDragging: {IsDragging}";

		#region Drag and drop

		private DaliAddressViewModel DropSource { get; set; }

		public bool CanDrag => Parent.IsConfigurationMode;

		/// <summary>
		/// Setting it to false also clears IsDragSource on the drop source, so DropSource must
		/// already have been set by StartDragging.
		/// </summary>
		public bool IsDragging
		{
			get { return _isDragging; }
			set
			{
				if (_isDragging == value)
				{
					return;
				}
				_isDragging = value;
				OnPropertyChanged(() => IsDragging);

				if (!_isDragging)
				{
					DropSource.IsDragSource = false;
				}
			}
		}

		public void StartDragging()
		{
			if (!CanDrag)
			{
				return;
			}

			var tile = Parent.CurrentSelectedAddress;
			if (IsDragging || tile == null || !tile.LampStatus.LampExists())
			{
				return;
			}

			DropSource = tile;
			DropSource.IsDragSource = true;

			_isDragging = true;
			OnPropertyChanged(() => IsDragging);
		}

		public void Drop()
		{
			IsDragging = false;
			var target = Parent.CurrentMouseOverTile;
			if (target == null)
			{
				return;
			}
			SwapDevices(target);

			// The visible swap is applied at once, while the commands run later at Background
			// priority, after pending dispatcher work of higher priority.
			GlobalDispatcher.CurrentDispatcher.BeginInvoke(
				(Action)(() => { DoCommandsOnDrop(target); }),
				System.Windows.Threading.DispatcherPriority.Background);
		}

		private void SwapDevices(DaliAddressViewModel target)
		{
			var targetLampStatus = target.LampStatus;
			var targetHasEmergencyLight = target.HasEmergencyLight;

			target.LampStatus = DropSource.LampStatus;
			target.HasEmergencyLight = DropSource.HasEmergencyLight;

			DropSource.LampStatus = GetSourceLampStatus(targetLampStatus, DropSource);
			DropSource.HasEmergencyLight = targetHasEmergencyLight;

			DropSource.IsDragSource = false;
		}

		private void DoCommandsOnDrop(DaliAddressViewModel target)
		{
			_commandsManager.SwitchAddress((byte)DropSource.Id, (byte)target.Id);

			_eventAggregator.GetEvent<DaliSwapBallastsEvent>().Publish(new Tuple<byte, byte>((byte)DropSource.Id, (byte)target.Id));

			Parent.BlockDeviceStatusesRefresh = true;

			Parent.SelectAddressOnClick(target);
		}

		/// <summary>
		/// A monitored source whose target was None or SlaveFailure gets SlaveFailure. Otherwise
		/// SlaveFailure becomes None and any other status passes through, so an unmonitored source
		/// swapped with a SlaveFailure target gets None, and one swapped with an On target gets On.
		/// </summary>
		private static LampStatus GetSourceLampStatus(LampStatus targetLampStatus, DaliAddressViewModel dropSource)
		{
			if (dropSource.IsMonitored)
			{
				if (targetLampStatus == LampStatus.None || targetLampStatus == LampStatus.SlaveFailure)
				{
					return LampStatus.SlaveFailure;
				}
			}

			return targetLampStatus != LampStatus.SlaveFailure
					   ? targetLampStatus
					   : LampStatus.None;
		}

		#endregion
	}
}
