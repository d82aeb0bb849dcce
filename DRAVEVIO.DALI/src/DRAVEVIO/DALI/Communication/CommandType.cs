/*
 * Enumerates command kinds with fixed integer values six through nine.
 */
namespace DRAVEVIO.DALI.DRAVEVIO.DALI.Communication
{
    public enum CommandType
    {
        ReadSlavesOnOff = 6,
        RequestCommand = 7,
        ExecuteCommand = 8,
        ExecuteDoubleCommand = 9
    }
}
