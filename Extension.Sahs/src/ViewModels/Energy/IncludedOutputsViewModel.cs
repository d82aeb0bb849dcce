/*
 * Lists the outputs assigned to a selected group and decides whether that list is shown. Setting
 * SelectedGroup replaces the contents of IncludedOutputs with the group's assigned outputs.
 * Initialize then shows the panel only when a group that has at least one output is selected.
 */
using lanleLor.Base.ViewModels;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Microsoft.Practices.Prism;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Extension.Elvotix.ViewModels.Energy
{

    public class IncludedOutputsViewModel : ViewModelBase
    {
        private Group _selectedGroup;
        public Group SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                // The collection is cleared in place rather than replaced, so bindings to
                // IncludedOutputs stay valid; a null group leaves it empty.
                IncludedOutputs.Clear();
                if (value != null)
                    IncludedOutputs.AddRange(value.AssignedOutputs);
            }
        }

        public ObservableCollection<Output> IncludedOutputs { get; } = new ObservableCollection<Output>();

        public IncludedOutputsViewModel(SasDevice device) : base()
        {
            Caption = LocalizableStrings.Messages["IncludedOutputs"].ToString();
        }

        public void Initialize()
        {
            // The setter does not update Visibility, so Initialize must be called after
            // SelectedGroup changes.
            Visibility = (SelectedGroup != null && SelectedGroup.AssignedOutputs.Any() ? Visibility.Visible : Visibility.Collapsed);
        }
    }
}
