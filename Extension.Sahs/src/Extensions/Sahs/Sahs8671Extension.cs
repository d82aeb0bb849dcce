/*
 * Ties device class Sahs8671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs8671Extension : SahsExtensionBase<Sahs8671>
    {
        #region Constructors

        public Sahs8671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs8671.DeviceTypeSahs, Sahs8671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S8.6.7.1";
        }

        #endregion
    }
}
