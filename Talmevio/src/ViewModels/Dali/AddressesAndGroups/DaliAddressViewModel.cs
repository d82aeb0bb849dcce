/*
 * Holds the tile state for one ballast address: lamp status, emergency-light and converter flags,
 * framing errors, and the configured versus actual slave mode. HasWarnings and ShowExclamationMark
 * are computed rather than stored, so the setters they depend on raise change notices for them.
 * Mouse and click actions forward to the parent manager, which owns group membership and
 * selection. The tooltip is built later on the dispatcher. When no name is stored and a lamp
 * exists, the name is read from the device on demand.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;

using lanleLor.Talmevio.Communication.Filter;

using GlobalDispatcher = System.Windows.Threading.Dispatcher;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
	public class DaliAddressViewModel : TileViewModel
	{
		private bool _hasEmergencyLight;
		private bool _hasConverterEnabled;
		private bool _isDragSource;
		private bool _isMonitored;
		private Visibility _hasFramingErrorsVisibility = Visibility.Hidden;
		private bool _hasFramingErrors;
		private SlaveMode _slaveModeConfiguration = SlaveMode.GroupAddressing;
		private string _slaveModeConfigurationRendered;
		private string _slaveModeStateRendered;
		private SlaveMode _slaveModeState;

		public DaliAddressViewModel(byte id, DaliAddressesAndGroupsViewModel addressesAndGroups, IConfigurationProvider configurationProvider,
										bool readNameOnDemand, INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter)
			: base(id, addressesAndGroups, configurationProvider, newDaliGenerationCommunicationFilter, readNameOnDemand, GroupOrDevice.Device)
		{
			ReadNameOnDemand = readNameOnDemand;
			// This goes through the base setter, which calls Manager.SetFailures, so it relies on
			// the base constructor having already set Manager.
			LampStatus = LampStatus.None;
			IsEmergencyLightFullySupported = addressesAndGroups.Description.DaliParams.IsEmergencyLightFullySupported;
		}

		public bool IsEmergencyLightFullySupported { get; }

		public bool HasConverterEnabled
		{
			get { return _hasConverterEnabled; }
			set
			{
				_hasConverterEnabled = value;
				OnPropertyChanged(() => HasConverterEnabled);
			}
		}

		/// <summary>
		/// True when an emergency light is present but the output parameters do not mark emergency
		/// light as fully supported.
		/// </summary>
		public bool ShowExclamationMark => HasEmergencyLight && !IsEmergencyLightFullySupported;

		#region Drag and drop

		public bool IsDragSource
		{
			get { return _isDragSource; }
			set
			{
				if (_isDragSource == value)
				{
					return;
				}
				_isDragSource = value;
				OnPropertyChanged(() => IsDragSource);
			}
		}

		#endregion

		public bool IsMonitored
		{
			get { return _isMonitored; }
			set
			{
				if (_isMonitored == value)
				{
					return;
				}
				_isMonitored = value;
				OnPropertyChanged(() => IsMonitored);
			}
		}

		public bool HasEmergencyLight
		{
			get { return _hasEmergencyLight; }
			set
			{
				if (_hasEmergencyLight == value)
				{
					return;
				}
				_hasEmergencyLight = value;
				OnPropertyChanged(() => HasEmergencyLight);
				OnPropertyChanged(() => ShowExclamationMark);
			}
		}

		public Visibility HasFramingErrorsVisibility
		{
			get { return _hasFramingErrorsVisibility; }
			private set
			{
				_hasFramingErrorsVisibility = value;
				OnPropertyChanged(() => HasFramingErrorsVisibility);
			}
		}

		/// <summary>
		/// Mirrors the flag into a visibility. Hidden, unlike Collapsed, keeps the marker's layout
		/// space.
		/// </summary>
		public bool HasFramingErrors
		{
			get { return _hasFramingErrors; }
			set
			{
				_hasFramingErrors = value;
				HasFramingErrorsVisibility = value ? Visibility.Visible : Visibility.Hidden;
			}
		}

		public string SlaveModeConfigurationRendered
		{
			get { return _slaveModeConfigurationRendered; }
			private set
			{
				_slaveModeConfigurationRendered = value;
				OnPropertyChanged(() => SlaveModeConfigurationRendered);
			}
		}

		public SlaveMode SlaveModeConfiguration
		{
			get { return _slaveModeConfiguration; }
			set
			{
				_slaveModeConfiguration = value;
				SlaveModeConfigurationRendered = value.Render();
				// The state comes from group membership, not from the new value. If the ballast is
				// in any group the state is SlaveAddressing, otherwise GroupAddressing, so a
				// GroupAddressing configuration with a group gives a SlaveAddressing state.
				SlaveModeState = Manager.BallastIsInAnyGroup(this) ? SlaveMode.SlaveAddressing : SlaveMode.GroupAddressing;
				OnPropertyChanged(() => SlaveModeConfiguration);
				OnPropertyChanged(() => HasWarnings);
			}
		}

		public bool IsInSlaveModeAndIsAssignedToGroup => Manager.BallastIsInAnyGroup(this) && SlaveModeConfiguration == SlaveMode.SlaveAddressing;

		/// <summary>
		/// The checks run in order. No lamp, a lamp failure or a slave failure gives no warning,
		/// and so does converter plus emergency light. After that, a mismatch between mode and
		/// membership warns, as does a converter without emergency light or the reverse. For
		/// example, status On with GroupAddressing and no groups gives true.
		/// </summary>
		public override bool HasWarnings
		{
			get
			{
				if (LampStatus == LampStatus.None || LampStatus == LampStatus.LampFailure || LampStatus == LampStatus.SlaveFailure)
				{
					return false;
				}

				if (HasConverterEnabled && HasEmergencyLight)
				{
					return false;
				}

				var isAssignedToGroups = Manager.BallastIsInAnyGroup(this);

				if ((SlaveModeConfiguration == SlaveMode.SlaveAddressing) && isAssignedToGroups)
				{
					return true;
				}

				if ((SlaveModeConfiguration == SlaveMode.GroupAddressing) && !isAssignedToGroups)
				{
					return true;
				}

				if (HasConverterEnabled && !HasEmergencyLight)
				{
					return true;
				}

				if (!HasConverterEnabled && HasEmergencyLight)
				{
					return true;
				}

				return false;
			}
		}

		public string SlaveModeStateRendered
		{
			get { return _slaveModeStateRendered; }
			private set
			{
				_slaveModeStateRendered = value;
				OnPropertyChanged(() => SlaveModeStateRendered);
			}
		}

		public SlaveMode SlaveModeState
		{
			get { return _slaveModeState; }
			internal set
			{
				_slaveModeState = value;
				SlaveModeStateRendered = value.Render();
				OnPropertyChanged(() => SlaveModeState);
				OnPropertyChanged(() => HasWarnings);
			}
		}

		public override void SelectOnMouseEnter()
		{
			Manager.SelectGroupsOnMouseEnter(this);
			// The tooltip is built at Background priority, reading group count, brightness and
			// on/off state at the time it runs.
			GlobalDispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
																		{
																			ToolTip = DaliToolTip.CreateForAddress(this, Manager.GetGroupsCount(this), Manager.GetBrightness(this),
																											   OnOffStatus == OnOffStatus.On);
																		}), DispatcherPriority.Background);
		}

		public override void DeselectOnMouseLeave()
		{
			Manager.DeselectGroupsOnMouseLeave();
		}

		public override void SelectOnClick()
		{
			Manager.SelectAddressOnClick(this);
			SetAsCurrent();
		}

		public override void AddRemove(MouseEventArgs e)
		{
			AddRemove();
			// Marking the routed event handled stops it from bubbling to parent elements.
			e.Handled = true;
		}

		public override void AddRemove()
		{
			Manager.AddRemoveAddressToGroup(this, true);
			// HasWarnings depends on group membership, which the manager call may change.
			OnPropertyChanged(() => HasWarnings);
		}

		public override void SetCurrentSelectedTile(bool value) => Manager.SetCurrentSelectedAddress(this, value);

		/// <summary>
		/// The caption is one-based: id 0 shows "1".
		/// </summary>
		protected override string GetCaption() => (Id + 1).ToString(CultureInfo.InvariantCulture);

		/// <summary>
		/// Every get while no name is stored and a lamp exists schedules a device read and returns
		/// the localized placeholder. Once a name is assigned, it is returned as is.
		/// </summary>
		public override string Name
		{
			get
			{
				if (_name == null)
				{
					if (LampStatus == LampStatus.None)
					{
						return string.Empty;
					}

					if (ReadNameOnDemand)
					{
						NewDaliGenerationCommunicationFilter.ScheduleNameRead(Manager.Channel, (byte)Id, Type);
						return LocalizableStrings.Messages["ReadingName"].ToString();
					}
				}

				return _name;
			}
			set { _name = value; }
		}

		/// <summary>
		/// This does nothing outside configuration mode. Otherwise it marks this tile as the
		/// mouse-over tile before selecting it.
		/// </summary>
		public void SetAsCurrent()
		{
			if (!Manager.IsConfigurationMode)
			{
				return;
			}

			Manager.CurrentMouseOverTile = this;
			SetCurrentSelectedTile(true);
		}

		public override string ToString() => $"{base.ToString()} IsMonitored: {IsMonitored}";
	}
}
