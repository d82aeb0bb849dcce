/*
 * Ties device class Sas41622 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas41622Extension : SasExtensionBase<Sas41622>
    {
        #region Constructors

        public Sas41622Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas41622.DeviceTypeSas, Sas41622.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S4.16.2.2";
        }

        #endregion
    }
}
