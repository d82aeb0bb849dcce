/*
 * Ties device class Sas41022 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas41022Extension : SasExtensionBase<Sas41022>
    {
        #region Constructors

        public Sas41022Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas41022.DeviceTypeSas, Sas41022.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S4.10.2.2";
        }

        #endregion
    }
}
