/*
 * Binds the six-channel premium device to its DeviceType with six outputs; the product line
 * differs only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public abstract class Uds6FoldPremium315WExtension : UdsExtension<Uds6Fold315WPremium>
	{
		public Uds6FoldPremium315WExtension(IBranding branding) : base(branding, Uds6Fold315WPremium.DeviceType, 6)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S6.315.6.11";
			}
			return "UD/S6.315.6.1";
		}
	}
}
