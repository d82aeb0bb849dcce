/*
 * The details panel of the selected device: its lines.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using lanleLor.Base.ViewModels;

namespace lanleLor.Ip.ViewModels
{
    public class ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// The collection is get-only, so views stay bound to the same instance while
        /// SetConfigurationItems replaces its contents in place.
        /// </summary>
        public ObservableCollection<ConfigurationItemViewModelBase> Items { get; } = new ObservableCollection<ConfigurationItemViewModelBase>();

        public void SetConfigurationItems(IEnumerable<ConfigurationItemViewModelBase> items)
        {
            // Clear raises a reset and each Add raises its own notification. An empty sequence
            // leaves the panel empty.
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }
    }
}
