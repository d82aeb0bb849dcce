/*
 * Tells whether new device firmware that the user has not chosen to ignore is available.
 */
using System;

namespace lanleLor.Base.Interfaces
{
	public interface IFirmwareChecker
	{
		bool NewNotIgnoredFirmwaresAvailable { get; }

		event EventHandler FirmwaresAvailableChanged;

		event EventHandler IgnoredFirmwaresChanged;
	}
}
