/*
 * Holds the power groups of one system component and exposes their summed consumption. The
 * collection handler subscribes each added group's ConsumptionChanged and unsubscribes each
 * removed one, so any change in a group's consumption re-raises PowerConsumption here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using lanleLor.Base.ViewModels;

namespace lanleLor.SBus.ViewModels
{
    public class SBusSystemComponentGroupViewModel : ViewModelBase
    {
        public SBusSystemComponentGroupViewModel()
        {
            // The field initializer has already created _groups, and hooking it here means every
            // later Add or Remove passes through the handler.
            _groups.CollectionChanged += this.GroupsOnCollectionChanged;
        }

        private readonly ObservableCollection<SBusPowerGroupViewModel> _groups = new ObservableCollection<SBusPowerGroupViewModel>();

        private void GroupsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs collection)
        {
            if (collection.NewItems != null)
            {
                foreach (var i in collection.NewItems)
                {
                    ((SBusPowerGroupViewModel)i).ConsumptionChanged += this.ItemOnConsumptionChanged;
                }
            }
            if (collection.OldItems != null)
            {
                foreach (var i in collection.OldItems)
                {
                    ((SBusPowerGroupViewModel)i).ConsumptionChanged -= this.ItemOnConsumptionChanged;
                }
            }
        }

        private void ItemOnConsumptionChanged(object sender, System.EventArgs eventArgs)
        {
            OnPropertyChanged(() => PowerConsumption);
        }

        public ICollection<SBusPowerGroupViewModel> Groups => _groups;

        /// <summary>
        /// Recomputed on every read, e.g. groups at 5 and 7.5 give 12.5; no groups give 0.
        /// </summary>
        public double PowerConsumption => Groups.Sum(group => group.PowerConsumption);

        /// <summary>
        /// Detaches from and unloads each group; the groups stay in the collection.
        /// </summary>
        public override void Unload()
        {
            foreach (var e in _groups)
            {
                e.ConsumptionChanged -= this.ItemOnConsumptionChanged;
                e.Unload();
            }
            base.Unload();
        }
    }
}
