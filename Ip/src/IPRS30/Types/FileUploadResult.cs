/*
 * The outcome of transferring a firmware file to a device.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public enum FileUploadResult
    {
        None,
        Success,
        Failed
    }
}
