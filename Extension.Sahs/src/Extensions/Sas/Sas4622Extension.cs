/*
 * Ties device class Sas4622 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas4622Extension : SasExtensionBase<Sas4622>
    {
        #region Constructors

        public Sas4622Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas4622.DeviceTypeSas, Sas4622.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S4.6.2.2";
        }

        #endregion
    }
}
