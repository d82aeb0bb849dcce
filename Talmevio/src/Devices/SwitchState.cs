/*
 * Switch state of a light controller output, as the device reports it in one byte (0 = off, 1 = on).
 */
namespace lanleLor.Talmevio.Devices
{
	public enum SwitchState : byte
	{
		Off = 0,
		On = 1
	}
}
