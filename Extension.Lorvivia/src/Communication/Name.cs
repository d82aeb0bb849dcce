/*
 * Selects which three-part name CreateReadNameRequest reads from the device.
 */
namespace Extension.Lorvivia.Communication
{
    public enum Name
    {
        RemoteName,
        Manufacturer
    }
}
