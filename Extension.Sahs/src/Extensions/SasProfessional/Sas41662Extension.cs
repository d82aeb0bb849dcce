/*
 * Ties device class Sas41662 to SasProfessionalExtensionBase and passes its device type and output
 * count constants. Only the product line string is specific to this class.
 */
using Extension.Elvotix.Devices.SasProfessional;
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    public class Sas41662Extension : SasProfessionalExtensionBase<Sas41662>
    {
        #region Constructors

        public Sas41662Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas41662.DeviceTypeSas, Sas41662.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S4.16.6.2";
        }

        #endregion
    }
}
