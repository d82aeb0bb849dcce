/*
 * Function codes under service 0x01; scene requests accept only 0x03 and 0x04.
 */
namespace Extension.Lorvivia.Model.Services
{
    public enum FunctionService
    {
        ReadStatus = 0x00,
        Write = 0x01,
        ReadScene = 0x02,
        TriggerScene = 0x03,
        TeachScene = 0x04
    }
}
