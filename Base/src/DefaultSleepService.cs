/*
 * Implements the sleep service by blocking the calling thread for the given milliseconds.
 */
using lanleLor.Base.Interfaces;
using System.Threading;

namespace lanleLor.Base
{
	public class DefaultSleepService : ISleepService
	{
		public void Sleep(int miliseconds)
		{
			Thread.Sleep(miliseconds);
		}
	}
}
