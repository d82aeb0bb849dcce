namespace Extension.DALI.Model
{
    /// <summary>
    /// Two values, each with three names, numbered like ConflictsSolutionMode: gateway values 0 and
    /// device values 1.
    /// </summary>
    public enum SolutionMode
    {
        AcceptGatewayValues,
        AcceptDeviceValues,
        AssignNewShortAddresses = AcceptGatewayValues,
        RemanufactureDevices = AcceptDeviceValues,
        GatewayValues = AcceptGatewayValues,
        BallastValues = AcceptDeviceValues
    }
}
