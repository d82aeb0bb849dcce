/*
 * Database entry codes sent after service byte 0x03. Codes 10 to 15 are the parts of the
 * three-part name reads.
 */
namespace Extension.Lorvivia.Model.Services
{
    public enum DbService
    {
        Manufacturer = 00,
        Remote = 01,
        NumberOfOperatingModes = 02,
        FanMapping = 03,
        Swing = 04,
        TempMin = 05,
        TempMax = 06,
        Silent = 07,
        EntryVersion = 08,
        Manufacturer1 = 10,
        Manufacturer2 = 11,
        Manufacturer3 = 12,
        Remote1 = 13,
        Remote2 = 14,
        Remote3 = 15
    }
}
