/*
 * Specialises the SA/S extension for SasProfessionalDevice types. Its constructor runs after
 * SasExtensionBase's and overwrites the device range with "P" but keeps the "SA/S" device name. It
 * reports a fixed Professional product range and fills simulated properties with the professional
 * generator; loading, connection handling and product line logic stay in SasExtensionBase.
 */
namespace Extension.Elvotix.Extensions
{
    #region

    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using Devices;
    using Simulation;

    #endregion

    public abstract class SasProfessionalExtensionBase<T> : SasExtensionBase<T> where T : SasProfessionalDevice
    {
        #region Constructor

        protected SasProfessionalExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, deviceType, numberOfOutputs, communicationController, connectionController, messageBoxService)
        {
            // Replaces the "S" set by the base constructor, which has already run.
            DeviceRange = "P";
        }

        #endregion

        /// <summary>
        /// Returns fixed text for every branding mode.
        /// </summary>
        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "SA/S Professional";
        }

        /// <summary>
        /// Follows the same three steps as the base version. Only the generator that fills the
        /// simulated properties differs.
        /// </summary>
        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, 0, DeviceInfo.DeviceType, this);

            SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSasProfessional(DeviceInfo.NumberOfOutputChannels, SimulatedDevice);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
        }
    }
}
