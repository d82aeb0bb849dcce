/*
 * Turns the bus host's reason for a failed connection into the result the connect chain reports.
 */
using Knx.Falcon;

namespace lanleLor.Base.Utilities
{
	public static class ConnectorErrorCauseExtensions
	{
		public static MediationResult Convert(this ConnectorErrorCause cause)
		{
			switch (cause)
			{
				case ConnectorErrorCause.InterfaceNotFound:
					return MediationResult.ConnectionGeneralError;
				default:
					return MediationResult.UnknownError;
			}
		}
	}
}
