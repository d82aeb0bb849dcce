/*
 * Binds the four-channel basic device to its DeviceType with four outputs. It is the only
 * extension here that overrides the product range, and its product line varies across JaldeMex,
 * ComponentProject and IdClose.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public sealed class Uds4FoldBasic210WExtension : UdsExtension<Uds4Fold210WBasic>
	{
		public Uds4FoldBasic210WExtension(IBranding branding) : base(branding, Uds4Fold210WBasic.DeviceType, 4)
		{
		}

		public override string GetProductRange(BrandingMode brandingMode)
		{
			// Only ComponentProject gets its own range; every other branding falls back to the
			// base value "UD/S".
			if (brandingMode == BrandingMode.ComponentProject)
			{
				return "52-4.210";
			}
			return base.GetProductRange(brandingMode);
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			// Each checked branding has its own string, and any other branding, including
			// ExtensionDefault, gets the last one.
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S4.210.2.11";
			}
			if (brandingMode == BrandingMode.ComponentProject)
			{
				return "52-4.210.2.1";
			}
			if (brandingMode == BrandingMode.IdClose)
			{
				return "UD/S4.210.2.41";
			}
			return "UD/S4.210.2.1";
		}
	}
}
