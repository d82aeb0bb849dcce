/*
 * The text a device sent in answer to the discovery request, as received.
 */
namespace lanleLor.Ip.Devices
{
    public class RawData
    {
        public string Data { get; set; }
    }
}
