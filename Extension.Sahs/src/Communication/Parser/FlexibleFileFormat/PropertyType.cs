/*
 * Property types of flexible-file triplets. Only Payload has an explicit value, so the rest run
 * from 1 to 14 in order (MCBDescription is 13, MCBPayload 14), and the type byte maps to them by
 * number.
 */
namespace Extension.Elvotix.Communication.Parser.FlexibleFileFormat
{
    public enum PropertyType
    {
        Payload = 0x00,
        CRC16,
        FirmwareVersion,
        ManufacturerAndDeviceId,
        ManufacturerString,
        DescriptionString,
        TargetId,
        FileType,
        UniqueFirmwareId,
        BinaryBlockId,
        GenericDeviceDescriptionVersion,
        GenericDeviceDescriptionLayout,
        GenericDeviceDescriptionValues,
        MCBDescription,
        MCBPayload
    }
}
