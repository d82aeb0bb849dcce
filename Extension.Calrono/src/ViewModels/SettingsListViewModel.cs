/*
 * A titled group of setting items keyed by name, exposed for binding through SettingsItems and by
 * key through the indexer.
 */
using System.Collections.Generic;
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.ViewModels
{
    public class SettingsListViewModel : ViewModelBase
    {
        public string SettingsSubject { get; }

        public Dictionary<string, SettingsItemViewModelBase> _settingsItems = new Dictionary<string, SettingsItemViewModelBase>();

        public SettingsListViewModel(string settingsSubject)
        {
            SettingsSubject = settingsSubject;
        }

        public void Add(string key, SettingsItemViewModelBase settingsItem)
        {
            // Dictionary.Add throws on a duplicate key, and the indexer throws on a missing one.
            _settingsItems.Add(key, settingsItem);
        }

        public SettingsItemViewModelBase this[string key] => _settingsItems[key];

        public IEnumerable<SettingsItemViewModelBase> SettingsItems => _settingsItems.Values;
    }
 
}
