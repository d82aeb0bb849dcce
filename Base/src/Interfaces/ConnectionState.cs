/*
 * The state of the device connection as the refresh indicator shows it.
 */
namespace lanleLor.Base.Interfaces
{
	public enum ConnectionState
	{
		Uninitialized,
		Inactive,
		Active,
		Connected,
		Disconnected,
		Error
	}
}
