/*
 * Ties device class Sas2622 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas2622Extension : SasExtensionBase<Sas2622>
    {
        #region Constructors

        public Sas2622Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas2622.DeviceTypeSas, Sas2622.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S2.6.2.2";
        }

        #endregion
    }
}
