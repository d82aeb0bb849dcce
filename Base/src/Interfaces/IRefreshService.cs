/*
 * The rate at which the connected device's values are refreshed and the state of the connection,
 * each announced when it is set.
 */
using System;

namespace lanleLor.Base.Interfaces
{
	public interface IRefreshService
	{
		int RefreshRate { get; set; }

		ConnectionState Status { get; set; }

		event EventHandler RefreshRateChanged;

		event EventHandler StatusChanged;
	}
}
