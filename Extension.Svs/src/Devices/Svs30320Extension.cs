/*
 * Registers one device variant with its own type code and application name, and removes the
 * properties grouped as Only640 from its device info.
 */
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Svs.Devices
{
    public class Svs30320Extension : SvsExtensionBase
    {
        private const ushort Svs30320DeviceType = 0xA085;

        public Svs30320Extension(IBranding branding) : base(Svs30320DeviceType, branding)
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["Svs30320ApplicationName"];
            // Built after ApplicationName is set, since that name is one of its inputs.
            DeviceBrandingData.ProductRange =
                GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName,
                    DeviceBrandingData.ApplicationName);
            DeviceInfo.Properties = DeviceInfo.Properties.Where(i => i.Group != "Only640").ToArray();
        }
    }
}
