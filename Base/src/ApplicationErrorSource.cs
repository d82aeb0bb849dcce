/*
 * Where a reported application error comes from.
 */
namespace lanleLor.Base
{
	public enum ApplicationErrorSource
	{
		PropertyHandling,
		Comms
	}
}
