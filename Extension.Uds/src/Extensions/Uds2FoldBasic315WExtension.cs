/*
 * Binds the two-channel basic device to its DeviceType with two outputs; the product line differs
 * only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public class Uds2FoldBasic315WExtension : UdsExtension<Uds2Fold315WBasic>
	{
		public Uds2FoldBasic315WExtension(IBranding branding) : base(branding, Uds2Fold315WBasic.DeviceType, 2)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S2.315.2.11";
			}
			return "UD/S2.315.2.1";
		}
	}
}
