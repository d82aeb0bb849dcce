/*
 * Application bytes that simulated devices answer in their application object: the version byte
 * with major and minor in its nibbles (0x12 = 1.2).
 */
namespace lanleLor.Base
{
	public enum ApplicationIdentifier : byte
	{
		QuasatorApp = 0x12
	}
}
