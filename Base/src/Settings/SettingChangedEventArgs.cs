/*
 * Names the setting whose value was edited on the settings page.
 */
using System;

namespace lanleLor.Base.Settings
{
	public class SettingChangedEventArgs : EventArgs
	{
		public SettingChangedEventArgs(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
