/*
 * Binds the six-channel basic device to its DeviceType with six outputs; the product line differs
 * only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public class Uds6FoldBasic315WExtension : UdsExtension<Uds6Fold315WBasic>
	{
		public Uds6FoldBasic315WExtension(IBranding branding) : base(branding, Uds6Fold315WBasic.DeviceType, 6)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S6.315.2.11";
			}
			return "UD/S6.315.2.1";
		}
	}
}
