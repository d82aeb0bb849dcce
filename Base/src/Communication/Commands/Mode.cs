/*
 * How a read command reads its property. Normal, Direct and OneChannel read the property once;
 * RealTime and Pull ask the device for the current value (they are read the same way here). A is
 * the older name of Normal.
 */
namespace lanleLor.Communication.Commands
{
    public enum Mode
    {
        Normal,
        A = Normal,
        Direct,
        OneChannel,
        RealTime,
        Pull
    }
}
