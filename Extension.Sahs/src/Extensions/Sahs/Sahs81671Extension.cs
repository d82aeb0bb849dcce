/*
 * Ties device class Sahs81671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs81671Extension : SahsExtensionBase<Sahs81671>
    {
        #region Constructors

        public Sahs81671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs81671.DeviceTypeSahs, Sahs81671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S8.16.7.1";
        }

        #endregion
    }
}
