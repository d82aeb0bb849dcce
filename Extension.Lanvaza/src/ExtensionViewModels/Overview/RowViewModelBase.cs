/*
 * One table row: a header, eight value slots (one per possible channel) and a visibility per slot.
 * Slots past numberOfChannels keep default(T) and are collapsed; for example, 3 channels make
 * slots 0–2 Visible and 3–7 Collapsed.
 */
using System.Collections.ObjectModel;
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public abstract class RowViewModelBase<T> : NotifyPropertyChanged, IRowViewModel
    {
        protected const byte MaxNumberOfChannels = 8;
        public Visibility[] ChannelsVisibility { get; }

        public RowId RowId { get; }

        public void UpdateValue(byte channel, object value)
        {
            // value must be a boxed T or the cast throws, and channel must be below 8. Setting
            // through the ObservableCollection indexer raises its change notification.
            Values[channel] = (T) value;
        }

        public string Header { get; }
        public ObservableCollection<T> Values { get; }

        protected RowViewModelBase(RowId rowId, byte numberOfChannels, string header)
        {
            RowId = rowId;
            Header = header;
            ChannelsVisibility = new Visibility[MaxNumberOfChannels];
            for (var i = 0; i < ChannelsVisibility.Length; i++)
            {
                ChannelsVisibility[i] = i < numberOfChannels ? Visibility.Visible : Visibility.Collapsed;
            }

            Values = new ObservableCollection<T>(new T[MaxNumberOfChannels]);
        }
    }
}
