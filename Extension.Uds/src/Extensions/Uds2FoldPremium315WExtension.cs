/*
 * Binds the two-channel premium device to its DeviceType with two outputs. Unlike the base, it
 * also supports ComponentProject branding, which has its own product line string.
 */
using Autofac;
using Extension.Uds.Devices;
using lanleLor.Base.Interfaces;
using System.Linq;

namespace Extension.Uds.Extensions
{
	public abstract class Uds2FoldPremium315WExtension : UdsExtension<Uds2Fold315WPremium>
	{
		public Uds2FoldPremium315WExtension(IBranding branding)
			: base(branding, Uds2Fold315WPremium.DeviceType, 2)
		{
		}

		/// <summary>
		/// Widens the base set, which holds only ExtensionDefault and JaldeMex, so that
		/// ComponentProject is also accepted.
		/// </summary>
		public override bool IsSupportedInCurrentBranding(BrandingMode brandingMode)
		{
			return new[]
			{
				BrandingMode.ExtensionDefault,
				BrandingMode.JaldeMex,
				BrandingMode.ComponentProject
			}.Contains(brandingMode);
		}

		public override string GetProductLine(BrandingMode brandingMode)
		{
			// JaldeMex and ComponentProject each have their own string; every other branding gets
			// the default.
			if (brandingMode == BrandingMode.JaldeMex)
			{
				return "UD/S2.315.6.11";
			}
			if (brandingMode == BrandingMode.ComponentProject)
			{
				return "52-2.315.6.1";
			}
			return "UD/S2.315.6.1";
		}
	}
}
