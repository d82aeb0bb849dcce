/*
 * Holds the side navigation list with its selected index and disposes the listed view models along
 * with the panel. Also builds the ordered list of relative dimming labels from localized up, down
 * and stop patterns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels
{
    public class LightNavigationPanelViewModel : ViewModelBase
    {
        private ObservableCollection<ViewModelBase> _itemsToDisplay;

        private int _selectedIndex;

        public ObservableCollection<ViewModelBase> ItemsToDisplay
        {
            get
            {
                return _itemsToDisplay;
            }
            set
            {
                _itemsToDisplay = value;
                OnPropertyChanged(() => ItemsToDisplay);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Assigning the same index again raises no change notification.
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                OnPropertyChanged(() => SelectedIndex);
            }
        }

        public override void Dispose()
        {
            // ItemsToDisplay must be set before Dispose, because a null collection makes this loop
            // throw.
            foreach (var item in ItemsToDisplay)
            {
                item.Dispose();
            }
        }
    }

    class RelativeDimmingLabelCreator
    {

        internal List<String> CreateLabels()
        {
            String up = (string)Extension.DALI.Localization.LocalizableStrings.Messages["UpPattern"];
            String down = (string)Extension.DALI.Localization.LocalizableStrings.Messages["DownPattern"];
            String stop = (string)Extension.DALI.Localization.LocalizableStrings.Messages["Stop"];

            // Steps run from largest to smallest. The ToList on the next line builds the up labels
            // before Reverse reorders this list in place; a deferred Select would otherwise see
            // the reversed order.
            var PercentValues = new List<string> { "100 %", "50 %", "25 %", "12 %", "6 %", "3 %", "1 %" };
            var labels = PercentValues.Select(percent => String.Format(up, percent)).ToList();
            labels.Add(String.Format(up, stop));
            labels.Add(String.Format(down, stop));
            
            PercentValues.Reverse();
            // The result has 16 entries: up 100 % down to up 1 %, then up stop and down stop, then
            // down 1 % up to down 100 %, so the two halves mirror each other around the stop pair.
            labels.AddRange(PercentValues.Select(percent => String.Format(down, percent)));

            return labels;
        }
    }
}
