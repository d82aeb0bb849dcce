/*
 * A DLR/x light controller as the extension sees it: the light-controller part (outputs, sensors)
 * and the DALI part of the same device.
 */
using Extension.LightDevices.Interfaces;

namespace Extension.Dlrx.Interfaces
{
    public interface IDlrxDevice
    {
        ITalmevioDevice TalmevioDevice { get; }

        IDlrxDaliDevice DaliDevice { get; }
    }
}
