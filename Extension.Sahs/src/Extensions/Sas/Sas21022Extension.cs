/*
 * Ties device class Sas21022 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas21022Extension : SasExtensionBase<Sas21022>
    {
        #region Constructors

        public Sas21022Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas21022.DeviceTypeSas, Sas21022.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SA/S2.10.2.2";
        }

        #endregion
    }
}
