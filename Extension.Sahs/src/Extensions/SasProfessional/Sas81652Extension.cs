/*
 * Ties device class Sas81652 to SasProfessionalExtensionBase and passes its device type and output
 * count constants. It sets its own product line string.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    using Devices.SasProfessional;

    public class Sas81652Extension : SasProfessionalExtensionBase<Sas81652>
    {
        #region Constructors

        public Sas81652Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas81652.DeviceTypeSas, Sas81652.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {
        }


        protected override string GetBaseProductLine()
        {
            return "SA/S8.16.5.2";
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
