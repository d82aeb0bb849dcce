/*
 * Ties device class Sas8622 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas8622Extension : SasExtensionBase<Sas8622>
    {
        #region Constructors

        public Sas8622Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas8622.DeviceTypeSas, Sas8622.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S8.6.2.2";
        }

        #endregion
    }
}
