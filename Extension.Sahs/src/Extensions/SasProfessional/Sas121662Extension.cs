/*
 * Ties device class Sas121662 to SasProfessionalExtensionBase and passes its device type and
 * output count constants. Only the product line string is specific to this class.
 */
using Extension.Elvotix.Devices.SasProfessional;
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    public class Sas121662Extension : SasProfessionalExtensionBase<Sas121662>
    {
        #region Constructors

        public Sas121662Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas121662.DeviceTypeSas, Sas121662.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {
       
        }

        protected override string GetBaseProductLine()
        {
            return "SA/S12.16.6.2";
        }

        #endregion
    }
}
