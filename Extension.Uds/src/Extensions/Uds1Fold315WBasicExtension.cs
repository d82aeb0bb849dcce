/*
 * Binds the one-channel basic device to its DeviceType with one output, and at construction names
 * it with the product line for the current branding, which differs only under JaldeMex.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Extensions
{
	public abstract class Uds1Fold315WBasicExtension : UdsExtension<Uds1Fold315WBasic>
	{
		public Uds1Fold315WBasicExtension(IBranding branding) : base(branding, Uds1Fold315WBasic.DeviceType, 1)
		{
			DeviceInfo.DeviceName = GetProductLine(branding.CurrentBranding);
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S1.315.2.11";
			}
			return "UD/S1.315.2.1";
		}
	}
}
