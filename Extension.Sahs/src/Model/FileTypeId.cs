/*
 * Explicit 32-bit ids that differ only in their lowest byte, 00 to 03.
 */
namespace Extension.Elvotix.Model
{
    public enum FileTypeId
    {
        SerializedUsing2Bytes = 0x43554600,
        SerializedUsing4Bytes = 0x43554601,
        SerializedUsing1Byte = 0x43554602,
        FFF_ProductionInitDataID = 0x43554603
    }
}
