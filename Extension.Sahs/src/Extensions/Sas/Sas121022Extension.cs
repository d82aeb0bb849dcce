/*
 * Ties device class Sas121022 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas121022Extension : SasExtensionBase<Sas121022>
    {
        #region Constructors

        public Sas121022Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas121022.DeviceTypeSas, Sas121022.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S12.10.2.2";
        }

        #endregion
    }
}
