namespace Extension.DALI.Model
{
    public enum SolutionMode
    {
        AcceptGatewayValues,
        AcceptDeviceValues,
        AssignNewShortAddresses,
        RemanufactureDevices
    }
}
