/*
 * Ties device class Sas81622 to SasExtensionBase and passes its device type and output count
 * constants. Only the product line string is specific to this class.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sas
{
    using Devices.Sas;

    public class Sas81622Extension : SasExtensionBase<Sas81622>
    {
        #region Constructors

        public Sas81622Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sas81622.DeviceTypeSas, Sas81622.NumberOfOutputsSas, communicationController, connectionController, messageBoxService)
        {
        }

        protected override string GetBaseProductLine()
        {
            return "SA/S8.16.2.2";
        }


        #endregion
    }
}
