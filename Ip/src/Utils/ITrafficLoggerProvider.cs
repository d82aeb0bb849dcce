/*
 * Reports whether a traffic logger exists and hands it out.
 */
namespace lanleLor.Ip.Utils
{
	public interface ITrafficLoggerProvider
	{
		bool IsTrafficLoggingAvailable { get; }
		ITrafficLogger GetTrafficLogger();
	}
}
