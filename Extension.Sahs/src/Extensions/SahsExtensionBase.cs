/*
 * Specialises the SA/S extension for SahsDevice types, which the generic constraint requires to
 * derive from SasDevice. Its constructor runs after SasExtensionBase's constructor and overwrites
 * the device name and range set there, and simulation uses the SAH/S property generator. Loading,
 * connection handling and product line logic stay in SasExtensionBase.
 */
namespace Extension.Elvotix.Extensions
{
    #region

    using System.Windows;
    using Autofac;
    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using Devices;
    using lanleLor.GUI.Utils;
    using Simulation;

    #endregion

    public abstract class SahsExtensionBase<T> : SasExtensionBase<T> where T : SahsDevice
    {
        #region Constructor

        protected SahsExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) : 
            base(branding, deviceType, numberOfOutputs, communicationController, connectionController, messageBoxService)
        {
            // Replaces the "SA/S" name and "S" range that the base constructor has just assigned.
            DeviceInfo.DeviceName = "SAH/S";
            DeviceRange = "H";
        }

        #endregion

        /// <summary>
        /// Returns fixed text for every branding mode, replacing the base "SA/S Standard".
        /// </summary>
        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "SAH/S";
        }

        /// <summary>
        /// Follows the same three steps as the base version. Only the generator that fills the
        /// simulated properties differs.
        /// </summary>
        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, 0, DeviceInfo.DeviceType, this);

            SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSahs(DeviceInfo.NumberOfOutputChannels, SimulatedDevice);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
        }
    }
}
