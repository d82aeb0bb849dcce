/*
 * Carries the newly selected index to handlers of a selection-change event.
 */
using System;

namespace Extension.DALI.ViewModels;

public class SelectedIndexChangedEventArgs : EventArgs
{
	public int SelectedIndex { get; }

	public SelectedIndexChangedEventArgs(int selectedIndex)
	{
		SelectedIndex = selectedIndex;
	}
}
