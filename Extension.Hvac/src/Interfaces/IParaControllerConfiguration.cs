/*
 * Controller parameters of a channel: the minimum basic control value, the lower and upper limits
 * of the permissible temperature band, and the room-temperature cycle. Each is one raw byte.
 */
namespace Extension.Hvac.Interfaces
{
    public interface IParaControllerConfiguration : IHvacConfigurationPart
    {
        byte MinCtrlValBasic { get; }

        byte PermissibleTemperatureBandLowerLimit { get; }

        byte PermissibleTemperatureBandUpperLimit { get; }

        byte CycleCurrentRoomTemperature { get; }
    }
}
