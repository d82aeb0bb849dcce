/*
 * Ties device class Sahs161071 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs161071Extension : SahsExtensionBase<Sahs161071>
    {
        #region Constructors

        public Sahs161071Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs161071.DeviceTypeSahs, Sahs161071.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S16.10.7.1";
        }

        #endregion
    }
}
