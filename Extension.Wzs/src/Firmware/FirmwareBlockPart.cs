/*
 * Names the lower and upper part of a firmware block range.
 */
namespace lanleLor.Wzs.Firmware
{
    /// <summary>
    /// Enumerates possible blok part range.
    /// </summary>
    public enum FirmwareBlockPart
    {
        Lower,
        Upper
    }
}
