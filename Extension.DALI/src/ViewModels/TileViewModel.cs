/*
 * Base class for tiles that stand for a DALI address or group, holding display state that raises
 * change notifications. Most setters notify only when the value actually changes, so assigning the
 * same value again is silent. Subclasses supply the name, the caption and the selection behaviour.
 * Manager links a tile to the shared group list and to failure tracking, and BelongsToAnyGroup and
 * LampStatus changes both rely on it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Model;
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels;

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

	public abstract string Name { get; set; }

	protected internal AddressesAndGroupsViewModel Manager { get; set; }

	public GroupOrDevice Type { get; protected set; }

	public OnOffStatus OnOffStatus
	{
		get
		{
			return _onOffStatus;
		}
		set
		{
			_onOffStatus = value;
			OnPropertyChanged("OnOffStatus");
		}
	}

	public bool ReadNameOnDemand { get; protected set; }

	public bool BelongsToAnyGroup
	{
		get
		{
			// Scans every group and returns true at the first group whose Addresses contains this
			// tile's Id.
			foreach (GroupViewModel group in Manager.Groups)
			{
				if (group.Addresses.Contains(Id))
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool IsInGroup
	{
		get
		{
			return _isInGroup;
		}
		set
		{
			if (_isInGroup != value)
			{
				_isInGroup = value;
				OnPropertyChanged("IsInGroup");
			}
		}
	}

	public bool IsInSelectedGroup
	{
		get
		{
			return _isInSelectedGroup;
		}
		set
		{
			if (_isInSelectedGroup != value)
			{
				_isInSelectedGroup = value;
				OnPropertyChanged("IsInSelectedGroup");
			}
		}
	}

	public bool HasFailure
	{
		get
		{
			return _hasFailure;
		}
		set
		{
			if (_hasFailure != value)
			{
				_hasFailure = value;
				OnPropertyChanged("HasFailure");
			}
		}
	}

	public bool IsInOverlappingGroups
	{
		get
		{
			return _isInOverlappingGroups;
		}
		set
		{
			if (_isInOverlappingGroups != value)
			{
				_isInOverlappingGroups = value;
				OnPropertyChanged("IsInOverlappingGroups");
			}
		}
	}

	public Visibility AddRemoveButtonVisible
	{
		get
		{
			return _addRemoveButtonVisible;
		}
		set
		{
			if (_addRemoveButtonVisible != value)
			{
				_addRemoveButtonVisible = value;
				OnPropertyChanged("AddRemoveButtonVisible");
			}
		}
	}

	public LampStatus LampStatus
	{
		get
		{
			return _lampStatus;
		}
		set
		{
			if (_lampStatus != value)
			{
				_lampStatus = value;
				OnPropertyChanged("LampStatus");
				OnPropertyChanged("HasWarnings");
				// A lamp status change raises HasWarnings and asks Manager to re-evaluate failures
				// for this tile, so Manager must be set before this point.
				Manager.SetFailures(this);
			}
		}
	}

	public virtual bool HasWarnings { get; protected set; }

	public int Id { get; }

	public string Caption
	{
		get
		{
			// A blank or whitespace caption is rebuilt through GetCaption and cached. No change
			// event is raised on this path.
			if (!string.IsNullOrWhiteSpace(_caption))
			{
				return _caption;
			}
			return _caption = GetCaption();
		}
		protected set
		{
			_caption = value;
			OnPropertyChanged("Caption");
		}
	}

	public bool Selected
	{
		get
		{
			return _selected;
		}
		set
		{
			if (_selected != value)
			{
				_selected = value;
				OnPropertyChanged("Selected");
				// SetCurrentSelectedTile runs only when the selection actually changes.
				SetCurrentSelectedTile(value);
			}
		}
	}

	public string ToolTip
	{
		get
		{
			if (!string.IsNullOrWhiteSpace(_toolTip))
			{
				return _toolTip;
			}
			// An empty tooltip falls back to the caption and caches it, so later caption changes
			// do not reach the tooltip.
			return _toolTip = Caption;
		}
		set
		{
			if (_toolTip != value)
			{
				_toolTip = value;
				OnPropertyChanged("ToolTip");
			}
		}
	}

	protected TileViewModel(byte id, AddressesAndGroupsViewModel groupsManager, bool readNameOnDemand, GroupOrDevice type)
	{
		ReadNameOnDemand = readNameOnDemand;
		Type = type;
		Manager = groupsManager;
		Id = id;
		// False is already the default value, so these assignments raise no event and do not call
		// SetCurrentSelectedTile. Collapsed differs from Visibility's default, Visible, so that
		// assignment does notify.
		Selected = false;
		IsInGroup = false;
		AddRemoveButtonVisible = Visibility.Collapsed;
	}

	public abstract void SelectOnMouseEnter();

	public abstract void DeselectOnMouseLeave();

	public abstract void SelectOnClick();

	public abstract void AddRemove(MouseEventArgs e);

	public abstract void AddRemove();

	public abstract void SetCurrentSelectedTile(bool value);

	public void SwitchOff()
	{
		// Only a lamp that is On is switched Off. Any other status stays as it is.
		if (LampStatus == LampStatus.On)
		{
			LampStatus = LampStatus.Off;
		}
	}

	public override string ToString()
	{
		return $"{Id}: IsInGroup: {IsInGroup}, LampStatus: {LampStatus}, Selected: {Selected}, IsInSelectedGroup: {IsInSelectedGroup}, HasFailure: {HasFailure}";
	}

	protected abstract string GetCaption();
}
