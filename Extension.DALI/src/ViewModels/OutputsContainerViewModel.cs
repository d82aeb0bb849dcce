/*
 * Tracks the selected output tab. Setting SelectedIndex checks the range, raises
 * SelectedIndexChangedEvent and then sets SelectedContent. SelectedContent calls OnLeave on the
 * outgoing tab and clears its IsActive, then calls OnEnter on the incoming tab and sets its
 * IsActive.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using System;
using System.Collections.ObjectModel;

namespace Extension.DALI.ViewModels
{
    public class OutputsContainerViewModel : ViewModelBase
    {
        // FIELDS
        private int _selectedIndex;
        private OutputContainerItem _selectedContent;

        // EVENTS
        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChangedEvent;

        // PROPERTIES
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Because _selectedIndex starts at 0, setting 0 again does nothing, so the first
                // tab reaches SelectedContent only by assigning SelectedContent itself.
                if (value == _selectedIndex)
                {
                    return;
                }
                // Out-of-range values are ignored silently, e.g. 3 when Items holds three tabs.
                if (value >= Items.Count || value < 0)
                {
                    return;
                }
                _selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
                SelectedIndexChangedEvent?.Invoke(this, new SelectedIndexChangedEventArgs(value));
                SelectedContent = Items[value];
            }
        }

        public OutputContainerItem SelectedContent
        {
            get { return _selectedContent; }
            set
            {
                if (_selectedContent != null)
                {
                    _selectedContent.OnLeave();
                    _selectedContent.Content.IsActive = false;
                }
                _selectedContent = value;
                // OnEnter runs before IsActive is set to true on the new content.
                _selectedContent?.Content?.OnEnter();
                if (_selectedContent != null)
                {
                    _selectedContent.Content.IsActive = true;
                }

                OnPropertyChanged(nameof(SelectedContent));
            }
        }

        public ObservableCollection<OutputContainerItem> Items { get; }

        // CTORS
        public OutputsContainerViewModel()
        {
            Items = new ObservableCollection<OutputContainerItem>();
            // Items is still empty here and 0 equals the starting index, so this returns early and
            // nothing is selected.
            SelectedIndex = 0;
        }

        // METHODS
        public override void Dispose()
        {
            base.Dispose();
            // Disposes every tab, skipping null entries.
            foreach (var item in Items)
            {
                item?.Dispose();
            }
        }
    }
}
