/*
 * Binds the four-channel premium device to its DeviceType with four outputs; the product line
 * differs only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
    public abstract class Uds4FoldPremium315WExtension : UdsExtension<Uds4Fold315WPremium>
    {
        public Uds4FoldPremium315WExtension(IBranding branding) : base(branding, Uds4Fold315WPremium.DeviceType, 4)
        {
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.JaldeMex)
            {
                return "UD/S4.315.6.11";
            }
            return "UD/S4.315.6.1";
        }
    }
}
