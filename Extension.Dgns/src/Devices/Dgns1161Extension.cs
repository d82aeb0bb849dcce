/*
 * Sets up one DALI device extension: the base constructor receives the device constants, then the
 * application name is replaced and the product range is recomputed using that new name.
 */
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio;

namespace Extension.Dgns.Devices
{
  public class Dgns1161Extension : DaliExtensionBase
  {
    /// <summary>
    /// Type code passed to the base constructor; being public and const, other code can compare
    /// against the same value.
    /// </summary>
    public const ushort Dgns1161DeviceType = 41078;

    public Dgns1161Extension(IBranding branding) :
      base(branding, Dgns1161DeviceType, 8, "Extension.Dgns.Devices.DGNS1161.sim")
    {
      // set the correct application name for this extension.
      DeviceBrandingData.ApplicationName = (string) LocalizableStrings.Messages["DGNS1161_ApplicationName"];
      // recreate the product range for the application name of this extension.
      DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
    }    
  }
}
