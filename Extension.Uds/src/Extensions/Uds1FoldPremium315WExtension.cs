/*
 * Binds the one-channel premium device to its DeviceType with one output; its product line string
 * depends on whether the branding is JaldeMex.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public abstract class Uds1FoldPremium315WExtension : UdsExtension<Uds1Fold315WPremium>
	{
		public Uds1FoldPremium315WExtension(IBranding branding) : base(branding, Uds1Fold315WPremium.DeviceType, 1)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S1.315.6.11";
			}
			return "UD/S1.315.6.1";
		}
	}
}
