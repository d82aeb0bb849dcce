/*
 * The names an extension's device is shown under: its own and, where the device is also sold
 * under the Jaeger brand, the Jaeger ones, with the product ranges it belongs to.
 */
namespace lanleLor.Base
{
    public class DeviceBrandingData
    {
        public string DeviceName { get; set; }
        public string ApplicationName { get; set; }
        public bool IsJaegerSupported { get; set; }
        public string JaegerDeviceName { get; set; }
        public ProductRange ProductRange { get; set; }
        public ProductRange JaegerProductRange { get; set; }
        public string ProductRangeName { get; set; }
        public string JaegerProductRangeName { get; set; }
    }
}
