/*
 * Ties device class Sahs16671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs16671Extension : SahsExtensionBase<Sahs16671>
    {
        #region Constructors

        public Sahs16671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs16671.DeviceTypeSahs, Sahs16671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S16.6.7.1";
        }

        #endregion
    }
}
