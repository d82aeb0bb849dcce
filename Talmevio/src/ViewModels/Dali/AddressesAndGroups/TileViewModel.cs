/*
 * Provides the common base for address and group tiles: selection, membership flags, lamp status,
 * caption, tooltip and name, each reported to bindings on change. Every tile holds the shared
 * manager. Changing LampStatus makes the manager recompute failures, and changing Selected calls
 * the subclass's SetCurrentSelectedTile so the manager tracks the current tile. Subclasses supply
 * the caption, the name logic and the mouse and click behaviour.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using Extension.DALI.Interfaces;
using Extension.DALI.Model;

using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
	public abstract class TileViewModel : ViewModelBase
	{
		private OnOffStatus _onOffStatus;
		private Visibility _addRemoveButtonVisible;
		private bool _isInGroup;
		private bool _selected;
		private bool _isInSelectedGroup;
		private LampStatus _lampStatus;
		private string _caption;
		private string _toolTip;
		protected string _name;
		private bool _hasFailure;
		private bool _isInOverlappingGroups;
		private byte _currentBrightness;
		protected readonly INewDaliGenerationCommunicationFilter NewDaliGenerationCommunicationFilter;

		protected TileViewModel(byte id, DaliAddressesAndGroupsViewModel addressesAndGroups, IConfigurationProvider configurationProvider, INewDaliGenerationCommunicationFilter communicationFilter,
								bool readNameOnDemand, GroupOrDevice type)
		{
			// Type is set before the name lookup because GetNameOfItem is keyed by channel, id and
			// Type.
			ReadNameOnDemand = readNameOnDemand;
			Type = type;
			if (readNameOnDemand)
			{
				Name = configurationProvider.GetNameOfItem(addressesAndGroups.Channel, id, Type, false);
			}
			NewDaliGenerationCommunicationFilter = communicationFilter;
			Manager = addressesAndGroups;
			Id = id;
			// These match the fields' default false, so the setters return early, with no notice
			// and no SetCurrentSelectedTile call.
			Selected = false;
			IsInGroup = false;
			AddRemoveButtonVisible = Visibility.Collapsed;
		}

		public bool ReadNameOnDemand { get; protected set; }

		public abstract void SelectOnMouseEnter();

		public abstract void DeselectOnMouseLeave();

		public abstract void SelectOnClick();

		public abstract void AddRemove(MouseEventArgs e);

		public abstract void AddRemove();

		/// <summary>
		/// Only On is turned off; failure and None states stay unchanged.
		/// </summary>
		public void SwitchOff()
		{
			if (LampStatus == LampStatus.On)
			{
				LampStatus = LampStatus.Off;
			}
		}

		public int Id { get; }

		protected internal DaliAddressesAndGroupsViewModel Manager { get; set; }

		#region Properties

		public string Caption
		{
			// Null or whitespace falls back to GetCaption and caches the result, so setting a
			// blank caption restores the default on the next read.
			get { return !string.IsNullOrWhiteSpace(_caption) ? _caption : _caption = GetCaption(); }
			protected set
			{
				_caption = value;
				OnPropertyChanged(() => Caption);
			}
		}

		protected abstract string GetCaption();

		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
				{
					return;
				}
				_selected = value;
				OnPropertyChanged(() => Selected);
				SetCurrentSelectedTile(value);
			}
		}

		public abstract void SetCurrentSelectedTile(bool value);

		public GroupOrDevice Type { get; protected set; }

		public OnOffStatus OnOffStatus
		{
			get { return _onOffStatus; }
			internal set
			{
				_onOffStatus = value;
				OnPropertyChanged(() => OnOffStatus);
			}
		}

		public abstract string Name { get; set; }

		/// <summary>
		/// Scans every group's address list for this tile's Id.
		/// </summary>
		public bool BelongsToAnyGroup => Manager.Groups.Any(b => b.Addresses.Contains(Id));

		public bool IsInGroup
		{
			get { return _isInGroup; }
			set
			{
				if (_isInGroup == value)
				{
					return;
				}
				_isInGroup = value;
				OnPropertyChanged(() => IsInGroup);
			}
		}


		public bool IsInSelectedGroup
		{
			get { return _isInSelectedGroup; }
			set
			{
				if (_isInSelectedGroup == value)
				{
					return;
				}

				_isInSelectedGroup = value;
				OnPropertyChanged(() => IsInSelectedGroup);
			}
		}

		public bool HasFailure
		{
			get { return _hasFailure; }
			set
			{
				if (_hasFailure == value)
				{
					return;
				}

				_hasFailure = value;
				OnPropertyChanged(() => HasFailure);
			}
		}

		public bool IsInOverlappingGroups
		{
			get { return _isInOverlappingGroups; }
			set
			{
				if (_isInOverlappingGroups == value)
				{
					return;
				}

				_isInOverlappingGroups = value;
				OnPropertyChanged(() => IsInOverlappingGroups);
			}
		}

		public Visibility AddRemoveButtonVisible
		{
			get { return _addRemoveButtonVisible; }
			set
			{
				if (_addRemoveButtonVisible == value)
				{
					return;
				}
				_addRemoveButtonVisible = value;
				OnPropertyChanged(() => AddRemoveButtonVisible);
			}
		}

		/// <summary>
		/// Each real change raises HasWarnings, because address tiles compute it from status, and
		/// has the manager recompute failures; setting an equal value does neither.
		/// </summary>
		public LampStatus LampStatus
		{
			get { return _lampStatus; }
			set
			{
				if (_lampStatus == value)
				{
					return;
				}
				_lampStatus = value;
				OnPropertyChanged(() => LampStatus);
				OnPropertyChanged(() => HasWarnings);
				Manager.SetFailures(this);
			}
		}

		/// <summary>
		/// The base keeps a stored value; address tiles override it with a computed one.
		/// </summary>
		public virtual bool HasWarnings { get; protected set; }

		public string ToolTip
		{
			// Falls back to the caption when no tooltip text is set.
			get { return !string.IsNullOrWhiteSpace(_toolTip) ? _toolTip : _toolTip = Caption; }
			set
			{
				if (_toolTip == value)
				{
					return;
				}

				_toolTip = value;
				OnPropertyChanged(() => ToolTip);
			}
		}

		#endregion

		public override string ToString() => $"{Id}: IsInGroup: {IsInGroup}, LampStatus: {LampStatus}, Selected: {Selected}, IsInSelectedGroup: {IsInSelectedGroup}, HasFailure: {HasFailure}";
	}
}
