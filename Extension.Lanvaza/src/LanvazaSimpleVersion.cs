/*
 * Shared base for simple blind actuator models. The constructor stores the name, device type and
 * manual-operation visibility, and starts in reference-movement trigger mode. Initialize hides
 * grid columns, runs the base initialization, then gives every data-extension entry the same
 * visibility.
 */
namespace lanleLor.Lanvaza
{
    using Base;
    using Base.Interfaces;

    using System.Linq;
    using System.Windows;


    public abstract class LanvazaSimpleVersion : LanvazaExtensionBase
    {
        public const string MotorErrorPropertyName             = "MotorError";
        public const string ManualOperatingActivePropertyName  = "ManualOperatingActive";
        /// <summary>
        /// Grid index meaning the property gets no grid column.
        /// </summary>
        public const int    PropertyNotVisibleAtGridViewIndex  = -1;

        protected readonly Visibility ManualOperationStatusVisibility;


        protected LanvazaSimpleVersion(IBranding branding, byte numberOfChannels, string deviceName, string jaegerDeviceName, ushort deviceType, Visibility manualOperationStatusVisibility)
            : base(numberOfChannels, branding)
        {
            DeviceBrandingData.DeviceName = deviceName;
            DeviceBrandingData.JaegerDeviceName = jaegerDeviceName;
            // Copies the branding name set just above, so device info and branding report the same
            // name.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = deviceType;
            ManualOperationStatusVisibility = manualOperationStatusVisibility;
            TriggerMode = TriggerMode.ReferenceMovement;
        }

        /// <summary>
        /// The reference-movement types are simulated as application 1.2, with the newer scenes.
        /// </summary>
        public override void InitializeSimulationMode()
        {
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x12);
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            // First throws if no property has this name, so the property list must contain it.
            DeviceInfo.Properties.First(p =>p.Name == MotorErrorPropertyName).GridViewIndex = PropertyNotVisibleAtGridViewIndex;         
            if(ManualOperationStatusVisibility != Visibility.Visible)
            {
                DeviceInfo.Properties.First(p => p.Name == ManualOperatingActivePropertyName).GridViewIndex = PropertyNotVisibleAtGridViewIndex; 
            }
            base.Initialize(lanleLorObjects);

            // Runs after base initialization. Motor error stays collapsed on every entry, while
            // manual operation follows the constructor argument.
            foreach (var data in _dataExtension.DataExt)
            {
                data.Read.ManualOperatingModeVisibility = ManualOperationStatusVisibility;
                data.Read.MotorErrorVisibility = Visibility.Collapsed;
            }
        }
    }
}
