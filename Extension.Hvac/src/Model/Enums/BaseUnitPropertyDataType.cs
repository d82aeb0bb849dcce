/*
 * Element types of the base-unit and application properties, with the bus property data type
 * values they are cast to (one byte, two bytes).
 */
namespace Extension.Hvac.Model.Enums
{
    public enum BaseUnitPropertyDataType : byte
    {
        Byte = 0x02,
        Short = 0x04
    }
}
