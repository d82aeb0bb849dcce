/*
 * Base view model for an energy device, holding a map from page index to page view model and the
 * page currently shown. Setting SelectedPage clamps the index and shows the matching entry of
 * Pages. It then publishes a filter so only device properties of that page's group stay listed.
 * The view model starts disabled, and the extension enables it when configuration mode ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Quasator.ViewModels
{
    public abstract class EnergyDeviceViewModelBase : ViewModelBase
    {
        #region fields

        private Dictionary<int, ViewModelBase> _pages;
        private ViewModelBase _resetingMetersViewModel;
        private ViewModelBase _page;
        /// <summary>
        /// -1 means nothing is selected yet, so the first real selection always passes the equality
        /// check in the setter.
        /// </summary>
        private int _selectedPage = -1;
        private readonly IEventAggregator _eventAggregator;

        #endregion

        #region constructor
        protected EnergyDeviceViewModelBase(ResetingMetersViewModel resetingMetersViewModel, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            ResetingMetersViewModel = resetingMetersViewModel;

            IsEnabled = false;

            NavigationControlVisibility = Visibility.Visible;
        }

        #endregion

        #region properties
        
        public int SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                if (_selectedPage == value)
                {
                    return;
                }

                // Only the upper bound is clamped: with three pages, 5 becomes 2. Lower values
                // pass unchanged.
                _selectedPage = value < Pages.Count ? value : Pages.Count - 1;
                OnPropertyChanged(() => SelectedPage);
                // The SelectedPage notification goes out before Page and the filter are updated.
                OnSelectedPageChange();
            }
        }

        public ViewModelBase Page
        {
            get { return _page; }
            set
            {
                if (_page == value) return;
                _page = value;
                OnPropertyChanged(() => Page);
            }
        }

        public Dictionary<int, ViewModelBase> Pages
        {
            // Created on first read, so callers never get null.
            get { return _pages ?? (_pages = new Dictionary<int, ViewModelBase>()); }
            set
            {
                if (_pages == value)
                {
                    return;
                }

                _pages = value;
                OnPropertyChanged(() => Pages);
            }
        }

        public ViewModelBase ResetingMetersViewModel
        {
            get { return _resetingMetersViewModel; }
            set
            {
                if (_resetingMetersViewModel == value) return;
                _resetingMetersViewModel = value;
                OnPropertyChanged(() => ResetingMetersViewModel);
            }
        }

        public Visibility NavigationControlVisibility { get; set; }
        #endregion

        #region Methods

        private void OnSelectedPageChange()
        {
            // Pages must hold a key equal to the selected index, or the dictionary lookup throws.
            Page = Pages[_selectedPage];
            string group;
            switch (_selectedPage)
            {
                case 0:
                    group = "QuasatorGroup1";
                    break;
                case 1:
                    group = "Values";
                    break;
                case 2:
                    group = "Status";
                    break;
                // Other indices still show their page but publish no filter, so the previous
                // filter stays in place.
                default:
                    return;
            }
            // The predicate keeps items whose Group equals the chosen name. With no aggregator the
            // publish is skipped.
            _eventAggregator?.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(source => source.Where(i => i.Group == @group));
        }

        #endregion
    }
}
