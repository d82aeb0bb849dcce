/*
 * Ties device class Sas81662 to SasProfessionalExtensionBase and passes its device type and output
 * count constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    using Devices.SasProfessional;

    public class Sas81662Extension : SasProfessionalExtensionBase<Sas81662>
    {
        #region Constructors

        public Sas81662Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas81662.DeviceTypeSas, Sas81662.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S8.16.6.2";
        }

        #endregion
    }
}
