/*
 * Holds the tile for one group. It keeps the ids of member addresses, and its lamp status follows
 * that list. Mouse and click actions forward to the parent manager. The caption defaults to "G"
 * plus the one-based id, and a full caption set from outside is stored trimmed and shown cut to a
 * fixed width.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

using Extension.DALI.Interfaces;
using Extension.DALI.Model;

using lanleLor.GUI.Utils;
using lanleLor.Talmevio.Communication.Filter;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
	public sealed class DaliGroupViewModel : TileViewModel
	{
		private string _fullCaption;

		public bool IsTheLastGroup { get; private set; }

		public ObservableCollection<int> Addresses { get; }

		public DaliGroupViewModel(byte id, DaliAddressesAndGroupsViewModel addressesAndGroups, bool isTheLastGroup, IConfigurationProvider configurationProvider,
									  INewDaliGenerationCommunicationFilter communicationFilter, bool readNameOnDemand)
			: base(id, addressesAndGroups, configurationProvider, communicationFilter, true, GroupOrDevice.Group)
		{
			// The base constructor was passed true, so it always loads the stored name; later
			// on-demand reads follow this flag.
			ReadNameOnDemand = readNameOnDemand;
			IsTheLastGroup = isTheLastGroup;
			Addresses = new ObservableCollection<int>();
			// Adding the first address while not selected gives Off, and emptying the list gives
			// None. Changing Selected alone does not rerun this.
			Addresses.CollectionChanged += (sender, args) =>
											{
												LampStatus = Addresses.Any() ? (Selected ? LampStatus.On : LampStatus.Off) : LampStatus.None;
											};

			FullCaption = GetCaption();
			IsInOverlappingGroups = false;
		}

		public override void SelectOnMouseEnter()
		{
			Manager.SelectAddressesOnMouseEnter(this);
			ToolTip = DaliToolTip.CreateForGroup(FullCaption ?? Caption, Name, Addresses.Count, Manager.HasLampFailures(this), Manager.HasLostBallasts(this));
		}

		public override void DeselectOnMouseLeave()
		{
			Manager.DeselectAddressesOnMouseLeave();
		}

		public override void SelectOnClick()
		{
			Manager.SelectGroupOnClick(this);
		}

		public override void AddRemove(MouseEventArgs e)
		{
			AddRemove();
		}

		public override void AddRemove()
		{
			Manager.AddRemoveAddressToGroup(this, true);
		}

		public override void SetCurrentSelectedTile(bool value)
		{
			Manager.SetCurrentSelectedGroup(this, value);
		}

		protected override string GetCaption()
		{
			return "G" + (Id + 1);
		}

		/// <summary>
		/// An empty group always shows an empty name. A non-empty group without a stored name
		/// schedules a read on every get when reading on demand.
		/// </summary>
		public override string Name
		{
			get
			{
				if (_name == null)
				{
					if (Addresses.Count == 0)
					{
						return string.Empty;
					}

					if (ReadNameOnDemand)
					{
						NewDaliGenerationCommunicationFilter.ScheduleNameRead(Manager.Channel, (byte)Id, Type);
						return "Reading name ...";
					}
					return string.Empty;
				}
				return _name;
			}

			set
			{
				_name = value;
				OnPropertyChanged(() => Name);
			}
		}

		public string FullCaption
		{
			get { return _fullCaption; }
			set
			{
				if (_fullCaption == value?.Trim())
				{
					return;
				}

				// The trimmed text is stored, and Caption is shortened to a fixed width of 85 by
				// the helper.
				_fullCaption = value.Trim();
				OnPropertyChanged(() => FullCaption);

				Caption = GuiStringUtils.GetTrimmedToFixedWidth(_fullCaption, 85);
			}
		}
	}
}
