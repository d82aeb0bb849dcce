namespace Extension.DALI.Model
{
    public enum SolutionMode
    {
        AcceptGatewayValues,
        AcceptDeviceValues,
        AssignNewShortAddresses,
        RemanufactureDevices,
        GatewayValues = AcceptGatewayValues,
        BallastValues = AcceptDeviceValues
    }
}
