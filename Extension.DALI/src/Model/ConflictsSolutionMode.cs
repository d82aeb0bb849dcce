/*
 * Chooses whether gateway values or device values win a conflict.
 */
namespace Extension.DALI.Model
{
    public enum ConflictsSolutionMode
    {
        AcceptGatewayValues,
        AcceptDeviceValues
    }
}
