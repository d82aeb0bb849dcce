/*
 * The columns of the IP devices list, by which it can be sorted.
 */
namespace lanleLor.Ip.ViewModels
{
    public enum ColumnTags
    {
        IndividualAddressTag,
        DeviceTypeTag,
        DeviceNameTag,
        IPAddressTag,
        MACTag,
        FirmwareVersionTag,
        UnicastStatus,
        UnicastGroupName,
        NetworkCardIpAddress,
        BusState,
        ProgrammingMode,
        FirmwareState
    }
}
