/*
 * Whether the connected device is only read or also configured.
 */
namespace lanleLor.Application
{
    public enum AccessMode
    {
        Read,
        Write
    }
}
