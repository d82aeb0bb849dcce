/*
 * Serves as the tile for one DALI group on the parent's channel. It keeps the group's member
 * addresses and derives the lamp status from whether there are any. It also builds captions of the
 * form "G<n>" plus an optional name, trimmed to width 85. The group's name is read from the device
 * right away when the parent is entered, or lazily on the first Name read when ReadNameOnDemand is
 * set. Hover, click, drag and add/remove actions are handed to the Manager from the base class,
 * which does the selection work.
 */
using Extension.DALI.Model;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using lanleLor.Utils;
using System.Windows.Controls;
using System.Windows.Input;
using lanleLor.Base;
using Extension.DALI.Utils;
using Extension.DALI.Localization;

namespace Extension.DALI.ViewModels
{
    public sealed class GroupViewModel : TileViewModel
    {
        // FIELDS
        private readonly Interfaces.IDaliDevice _daliDevice;
        private string _fullCaption;

        // PROPERTIES
        public bool IsTheLastGroup { get; }

        public ObservableCollection<int> Addresses { get; }

        // CTORS
        public GroupViewModel(byte id, Interfaces.IDaliDevice daliDevice, AddressesAndGroupsViewModel addressesAndGroups, bool isTheLastGroup, bool readNameOnDemand)
            : base(id, addressesAndGroups, readNameOnDemand, type: GroupOrDevice.Group)
        {
            _daliDevice = daliDevice;
            ReadNameOnDemand = readNameOnDemand;
            // GetCaption yields the configured group name or "G<Id+1>"; the FullCaption setter
            // also writes Caption from it.
            FullCaption = GetCaption();

            if (addressesAndGroups.IsEntered)
            {
                var name = daliDevice.GetName(addressesAndGroups.Channel, id, GroupOrDevice.Group, false, false);
                if (!string.IsNullOrEmpty(name))
                {
                    // The Name setter first writes a prefixed Caption such as "G3 Hall", and the
                    // next line then overwrites it with the bare name trimmed to width 85.
                    Name = name;
                    Caption = name.GetTrimmedToFixedWidth(85);
                }
            }

            IsTheLastGroup = isTheLastGroup;

            Addresses = new ObservableCollection<int>();
            // Empty list gives LampNotInstalled; otherwise SelectedAndLampOn or LampOn depending
            // on Selected. The status is only recomputed when the collection changes, not when
            // Selected alone changes.
            Addresses.CollectionChanged += (sender, args) => LampStatus = Addresses.Any() ? (Selected ? LampStatus.SelectedAndLampOn : LampStatus.LampOn) : LampStatus.LampNotInstalled;
            IsInOverlappingGroups = false;
        }

        // METHODS
        public override void SelectOnMouseEnter()
        {
            Manager.SelectAddressesOnMouseEnter(this);

            // The tooltip is rebuilt on each mouse enter so the member count and the lamp and
            // ballast failure flags are current.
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
            // Passes true to the Manager.
            Manager.AddRemoveAddressToGroup(this, true);
        }

        public override void SetCurrentSelectedTile(bool value)
        {
            Manager.SetCurrentSelectedGroup(this, value);
        }

        protected override string GetCaption()
        {
            var caption = _daliDevice.GetGroup(Manager.Channel, (byte)Id).GroupConfiguration?.Name;
            if (string.IsNullOrEmpty(caption))
            {
                // Falls back to the one-based label, e.g. Id 0 gives "G1".
                return $"G{Id + 1}";
            }
            return caption;
        }

        public void SetAsCurrentGroupForManipulation()
        {
            Manager.GroupViewModelSelectedForDragAndDrop = this;
        }

        public override string Name
        {
            get
            {
                // Caches the device name on first read; a null reply is not cached, so the next
                // read asks the device again. Without on-demand reading an unset name returns
                // empty text and nothing is cached.
                if (_name == null)
                {
                    if (ReadNameOnDemand)
                    {
                        _name = _daliDevice.GetName(Manager.Channel, (byte)Id, GroupOrDevice.Group, false, false);
                        return _name;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return _name;
                }
            }
            set
            {
                _name = value;

                // _name keeps the bare value while Caption gets the label prefix, e.g. Id 2 and
                // "Hall" gives "G3 Hall"; a value equal to the label stays "G3" rather than "G3
                // G3".
                var groupLabel = $"G{Id + 1}";
                if (value != groupLabel)
                {
                    value = groupLabel + " " + value;
                }
                Caption = value.GetTrimmedToFixedWidth(85);

                OnPropertyChanged(nameof(Name));
            }
        }

        public string FullCaption
        {
            get { return _fullCaption; }
            set
            {
                // An identical value returns early with no notification. The stored value is
                // trimmed, but Caption is built from the untrimmed value.
                if (_fullCaption == value)
                {
                    return;
                }
                _fullCaption = value.Trim();
                OnPropertyChanged(nameof(FullCaption));
                Caption = value.GetTrimmedToFixedWidth(85);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
