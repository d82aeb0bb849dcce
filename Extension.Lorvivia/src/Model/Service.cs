/*
 * Service codes that lead the payload of data-property requests.
 */
namespace Extension.Lorvivia.Model
{
    public enum Service
    {
        FunctionService = 0x01,
        DeviceService = 0x02,
        DbService = 0x03
    }
}
