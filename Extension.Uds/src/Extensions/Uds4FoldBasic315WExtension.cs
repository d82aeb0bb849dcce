/*
 * Binds the four-channel basic device to its DeviceType with four outputs; the product line
 * differs only under JaldeMex branding.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public class Uds4FoldBasic315WExtension : UdsExtension<Uds4Fold315WBasic>
	{
		public Uds4FoldBasic315WExtension(IBranding branding) : base(branding, Uds4Fold315WBasic.DeviceType, 4)
		{
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S4.315.2.11";
			}
			return "UD/S4.315.2.1";
		}
	}
}
