/*
 * Binds the six-channel basic device to its DeviceType with six outputs; the product line differs
 * only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public class Uds6FoldBasic210WExtension : UdsExtension<Uds6Fold210WBasic>
	{
		public Uds6FoldBasic210WExtension(IBranding branding) : base(branding, Uds6Fold210WBasic.DeviceType, 6)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S6.210.2.11";
			}
			return "UD/S6.210.2.1";
		}
	}
}
