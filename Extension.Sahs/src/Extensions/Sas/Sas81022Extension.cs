/*
 * Ties device class Sas81022 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas81022Extension : SasExtensionBase<Sas81022>
    {
        #region Constructors

        public Sas81022Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas81022.DeviceTypeSas, Sas81022.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S8.10.2.2";
        }

        #endregion
    }
}
