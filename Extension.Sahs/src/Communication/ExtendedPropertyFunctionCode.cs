/* Function ids of the extended functions. */
namespace Extension.Elvotix.Communication
{
    public enum ExtendedPropertyFunctionCode : ushort
    {
        GroupMonitoring = 0xE019
    }
}
