/*
 * Sets up a blind actuator with a given channel count, device name and type, then hides
 * motor-error status and, if requested, manual-operation status. The constructor stores the names,
 * the device type and the manual-operation visibility, and selects reference-movement triggering.
 * Initialize uses that stored visibility twice: to drop grid properties before base
 * initialization, and to set visibility flags on every channel's read data after it.
 */
using lanleLor.Base;
using System.Linq;
using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public abstract class LanvazaSimpleVersion : Extensions.LanvazaExtensionBase
    {
        public const string MotorErrorPropertyName = "MotorError";
        public const string ManualOperatingActivePropertyName = "ManualOperatingActive";
        public const int PropertyNotVisibleAtGridViewIndex = -1;
        protected readonly Visibility ManualOperationStatusVisibility;

        protected LanvazaSimpleVersion(IBranding branding, byte numberOfChannels, string deviceName, string jaegerDeviceName, ushort deviceType, Visibility manualOperationStatusVisibility)
            : base(numberOfChannels, branding)
        {
            DeviceBrandingData.DeviceName = deviceName;
            DeviceBrandingData.JaegerDeviceName = jaegerDeviceName;
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = deviceType;
            ManualOperationStatusVisibility = manualOperationStatusVisibility;

            TriggerMode = TriggerMode.ReferenceMovement;
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            // First throws if no property has this name; the -1 index is applied before
            // base.Initialize runs.
            DeviceInfo.Properties.First(p => p.Name == MotorErrorPropertyName).GridViewIndex = PropertyNotVisibleAtGridViewIndex;
            if (ManualOperationStatusVisibility != Visibility.Visible)
                DeviceInfo.Properties.First(p => p.Name == ManualOperatingActivePropertyName).GridViewIndex = PropertyNotVisibleAtGridViewIndex;

            base.Initialize(lanleLorObjects);

            // These members are bound at runtime through dynamic, so a Read object without them
            // fails here.
            foreach (IData dataExt in _dataExtension.DataExt)
            {
                ((dynamic)dataExt.Read).ManualOperatingModeVisibility = ManualOperationStatusVisibility;
                ((dynamic)dataExt.Read).MotorErrorVisibility = Visibility.Collapsed;
            }
        }
    }
}
