/*
 * Pace of the bus communication: Slow leaves a longer pause between telegrams than Normal.
 */
namespace lanleLor.Base
{
	public enum CommunicationSpeed
	{
		Normal,
		Slow
	}
}
