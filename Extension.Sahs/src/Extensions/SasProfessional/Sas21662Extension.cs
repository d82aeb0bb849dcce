/*
 * Ties device class Sas21662 to SasProfessionalExtensionBase and passes its device type and output
 * count constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.SasProfessional
{
    using Devices.SasProfessional;

    public class Sas21662Extension : SasProfessionalExtensionBase<Sas21662>
    {
        #region Constructors

        public Sas21662Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas21662.DeviceTypeSas, Sas21662.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }


        protected override string GetBaseProductLine()
        {
            return "SA/S2.16.6.2";
        }

        #endregion
    }
}
