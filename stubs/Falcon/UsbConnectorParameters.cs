// Stand-in for the KNX Falcon SDK (not served): parameters of a USB KNX interface.
namespace Knx.Falcon
{
    public class UsbConnectorParameters : ConnectorParameters
    {
        public UsbConnectorParameters(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; }

        public override string ToString()
        {
            return $"USB {DeviceName}";
        }
    }
}
