/*
 * Ties device class Sahs161671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs161671Extension : SahsExtensionBase<Sahs161671>
    {
        #region Constructors

        public Sahs161671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs161671.DeviceTypeSahs, Sahs161671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }
        protected override string GetBaseProductLine()
        {
            return "SAH/S16.16.7.1";
        }

        #endregion
    }
}
