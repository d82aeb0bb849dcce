/*
 * Ties device class Sahs24671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs24671Extension : SahsExtensionBase<Sahs24671>
    {
        #region Constructors

        public Sahs24671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs24671.DeviceTypeSahs, Sahs24671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S24.6.7.1";
        }

        #endregion
    }
}
