/*
 * Names the kinds of operation; Unknown is first, so it is the enum's default value.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public enum OperationType
    {
        Unknown,

        Read,
        Write,
        WriteAndRead,

        WriteAndReadMultipleProperties,
        WriteReadCounter
    }
}
