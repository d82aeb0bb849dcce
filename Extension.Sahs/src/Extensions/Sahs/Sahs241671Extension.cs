/*
 * Ties device class Sahs241671 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs241671Extension : SahsExtensionBase<Sahs241671>
    {
        #region Constructors

        public Sahs241671Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs241671.DeviceTypeSahs, Sahs241671.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {

        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S24.16.7.1";
        }

        #endregion
    }
}
