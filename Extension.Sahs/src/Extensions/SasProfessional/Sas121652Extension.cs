/*
 * Ties device class Sas121652 to SasProfessionalExtensionBase and passes its device type and
 * output count constants. It sets its own product line string.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    using Devices.SasProfessional;

    public class Sas121652Extension : SasProfessionalExtensionBase<Sas121652>
    {
        #region Constructors

        public Sas121652Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas121652.DeviceTypeSas, Sas121652.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {
        }


        protected override string GetBaseProductLine()
        {
            return "SA/S12.16.5.2";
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
