/*
 * One selectable system component: its bus type plus a group view model holding its power groups.
 * Groups forwards to GroupsViewModel, so the constructor creates one up front, and replacing
 * GroupsViewModel raises notices for both names.
 */
using System.Collections.Generic;
using lanleLor.Base.ViewModels;

namespace lanleLor.SBus.ViewModels
{
    public class SBusSystemComponentViewModel : ViewModelBase
    {
        private SBusSystemComponentGroupViewModel _groupsViewModel;
        public SBusSystemComponentGroupViewModel GroupsViewModel
        {
            get => _groupsViewModel;
            set
            {
                if (_groupsViewModel == value)
                {
                    return;
                }

                _groupsViewModel = value;
                OnPropertyChanged("Groups");
                OnPropertyChanged("GroupsViewModel");
            }
        }

        public ICollection<SBusPowerGroupViewModel> Groups => GroupsViewModel.Groups;

        private SBusType _type;
        public SBusType Type
        {
            get => _type;
            set
            {
                if (_type == value)
                {
                    return;
                }

                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public SBusSystemComponentViewModel()
        {
            GroupsViewModel = new SBusSystemComponentGroupViewModel();
        }

        /// <summary>
        /// Passes Unload down to the groups view model, which detaches and unloads each power
        /// group.
        /// </summary>
        public override void Unload()
        {
            GroupsViewModel.Unload();
            base.Unload();
        }
    }
}
