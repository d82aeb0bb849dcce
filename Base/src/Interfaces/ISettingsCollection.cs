/*
 * The settings the settings page edits: edits stay in the collection until SynchronizeSettings
 * writes them to the settings manager; UpdateSettings drops them and reloads the stored values.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base.Settings;

namespace lanleLor.Base.Interfaces
{
	public interface ISettingsCollection
	{
		IEnumerable<SettingItem> SettingsItems { get; }

		object this[string name] { get; set; }

		bool SettingsChanged { get; }

		bool AppNeedsRestart { get; }

		event EventHandler<SettingChangedEventArgs> SettingChangedEvent;

		void UpdateSettings();

		void SynchronizeSettings();

		void RestoreDefaultSettings();
	}
}
