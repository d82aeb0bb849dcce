/*
 * The settings page's collection over the settings manager: every setting that has a type name
 * becomes an item. Edits are kept in the items until SynchronizeSettings writes the changed ones
 * back; RestoreDefaultSettings writes every item's default back at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Configuration;

namespace lanleLor.Base.Settings
{
	public class SettingsCollectionWrapper : ISettingsCollection
	{
		private readonly ISettingsManager _settingsManager;
		/// <summary>
		/// Replaced as a whole by Initialize and empty until then, so before the first Initialize
		/// the indexer throws and SettingsChanged is false.
		/// </summary>
		private List<SettingItem> _settingsItems = new List<SettingItem>();

		public SettingsCollectionWrapper(ISettingsManager settingsManager)
		{
			_settingsManager = settingsManager;
		}

		public event EventHandler<SettingChangedEventArgs> SettingChangedEvent;

		public IEnumerable<SettingItem> SettingsItems => _settingsItems;

		public object this[string name]
		{
			// First throws InvalidOperationException when no item has the name, which includes any
			// key that Initialize skipped because its type was null or empty.
			get => _settingsItems.First(s => s.Name == name).Value;
			set => _settingsItems.First(s => s.Name == name).Value = value;
		}

		public bool SettingsChanged => _settingsItems.Any(s => s.SettingChanged);

		public bool AppNeedsRestart { get; private set; }

		public void Initialize()
		{
			// Each item starts loaded from the manager's current value, so its SettingChanged is
			// false until the page edits it.
			_settingsItems = _settingsManager.GetKeys()
											 .Where(key => !string.IsNullOrEmpty(_settingsManager.GetSettingType(key)))
											 .Select(CreateItem)
											 .ToList();
		}

		public void UpdateSettings()
		{
			foreach (var item in _settingsItems)
			{
				item.Load(_settingsManager[item.Name]);
			}
		}

		public void SynchronizeSettings()
		{
			var changed = _settingsItems.Where(s => s.SettingChanged).ToList();
			// Computed only from this batch of changes, so a later synchronization with no
			// restart-needing edits sets it back to false.
			AppNeedsRestart = changed.Any(s => s.NeedsRestart);
			foreach (var item in changed)
			{
				_settingsManager.SetValue(item.Name, item.Value);
				// Reloading from the manager clears SettingChanged and shows the value as the
				// manager now stores it after SetValue.
				item.Load(_settingsManager[item.Name]);
			}
		}

		public void RestoreDefaultSettings()
		{
			foreach (var item in _settingsItems)
			{
				// The items are not reloaded here; until UpdateSettings runs they still show the
				// old values and keep their SettingChanged flags.
				_settingsManager.SetValue(item.Name, _settingsManager.GetDefaultValue(item.Name));
			}
		}

		private SettingItem CreateItem(string key)
		{
			var item = new SettingItem(key, _settingsManager.GetSettingType(key), _settingsManager.GetPossibleValues(key).ToList(), _settingsManager.NeedsRestart(key));
			item.Load(_settingsManager[key]);
			// The lambda captures key, so the event names the setting; Load does not raise
			// ValueChanged, so reloads never fire it.
			item.ValueChanged += (sender, args) => SettingChangedEvent?.Invoke(this, new SettingChangedEventArgs(key));
			return item;
		}
	}
}
