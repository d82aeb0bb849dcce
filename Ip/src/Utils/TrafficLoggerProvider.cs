/*
 * Holds the traffic logger given to Initialize; logging counts as available exactly when it is
 * non-null, and GetTrafficLogger returns null until then.
 */
namespace lanleLor.Ip.Utils
{
	public class TrafficLoggerProvider : ITrafficLoggerProvider
	{
		private ITrafficLogger _trafficLogger;

		public bool IsTrafficLoggingAvailable => _trafficLogger != null;

		internal void Initialize(ITrafficLogger trafficLogger)
		{
			_trafficLogger = trafficLogger;
		}

		public ITrafficLogger GetTrafficLogger()
		{
			return _trafficLogger;
		}
	}
}
