/*
 * One setting as the settings page shows it: name, type, allowed values and the value being
 * edited. Editing the value marks the item changed and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Settings
{
	public class SettingItem : NotifyPropertyChanged
	{
		private object _value;

		public SettingItem(string name, string type, IEnumerable<string> possibleValues, bool needsRestart)
		{
			Name = name;
			Type = type;
			PossibleValues = possibleValues;
			NeedsRestart = needsRestart;
		}

		public event EventHandler ValueChanged;

		public string Name { get; }

		public string Type { get; }

		public IEnumerable<string> PossibleValues { get; }

		public bool NeedsRestart { get; }

		public bool SettingChanged { get; private set; }

		public object Value
		{
			get => _value;
			set
			{
				if (Equals(_value, value))
					return;
				_value = value;
				SettingChanged = true;
				OnPropertyChanged(nameof(Value));
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Sets the stored value without marking the item changed.
		/// </summary>
		public void Load(string value)
		{
			_value = value;
			SettingChanged = false;
			OnPropertyChanged(nameof(Value));
		}
	}
}
