/* Property codes of the extended property requests: the channel's text parameter. */
namespace Extension.Elvotix.Communication
{
    public enum ExtendedPropertyPropertyCode : byte
    {
        StringParameter = 0x07
    }
}
