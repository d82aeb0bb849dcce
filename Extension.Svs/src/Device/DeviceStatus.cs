/*
 * Splits a status byte into three flags: bit 0 set means overload, bit 2 clear means a
 * supply-voltage error, and bit 1 clear means the total current is OK.
 */
namespace lanleLor.Svs.Device
{
    public class DeviceStatus
    {
        public bool SupplyVoltageError { get; }

        public bool Overload { get; }

        public bool TotalCurrentNominalCurrentIsOk { get; }

        public DeviceStatus(byte rawValue)
        {
            SupplyVoltageError = ((rawValue >> 2) & 0x1) == 0;
            Overload = (rawValue & 0x1) != 0;
            TotalCurrentNominalCurrentIsOk = ((rawValue >> 1) & 0x1) == 0;
        }
    }
}
