/*
 * Ties device class Sas21652 to SasProfessionalExtensionBase and passes its device type and output
 * count constants. It sets its own product line string.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    using Devices.SasProfessional;

    public class Sas21652Extension : SasProfessionalExtensionBase<Sas21652>
    {
        #region Constructors

        public Sas21652Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas21652.DeviceTypeSas, Sas21652.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {
        }

        protected override string GetBaseProductLine()
        {
            return "SA/S2.16.5.2";
        }

        /// <summary>
        /// Returns the same text as SasProfessionalExtensionBase.GetProductRange, for every
        /// branding mode.
        /// </summary>
        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "SA/S Professional";
        }


        #endregion
    }
}
