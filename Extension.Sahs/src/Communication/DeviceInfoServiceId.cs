/*
 * Device-information service ids; where a read and a write share a subject, the write id is the
 * read id plus 0x80, as in 0x04/0x84, 0x05/0x85 and 0x09/0x89.
 */
namespace Extension.Elvotix.Communication
{
    public enum DeviceInfoServiceId
    {
        ReadBinaryBlockDescription = 0x00,
        ReadBinaryBlock = 0x01,
        ReadBasicInfo = 0x02,
        ReadVersions = 0x03,
        ReadUserFriendlyName = 0x04,
        WriteUserFriendlyName = 0x84,
        ReadRoomFloorNumber = 0x05,
        WriteRoomFloorNumber = 0x85,
        UpdateConsistencyFlag = 0x86,
        WritePrivateKey = 0x87,
        SetAwakeDuration = 0x88,
        ReadManufacturerData = 0x09,
        WriteManufactuerData = 0x89,
        WriteSerialNumber = 0x8A,
    }
}
