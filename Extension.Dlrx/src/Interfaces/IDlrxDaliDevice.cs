/*
 * The DALI part of a DLR/x light controller; the extension names it after the connected device.
 */
using Extension.DALI.Interfaces;

namespace Extension.Dlrx.Interfaces
{
    public interface IDlrxDaliDevice : IDaliDevice
    {
        string DeviceName { get; set; }
    }
}
