/*
 * Ties device class Sahs241071 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs241071Extension : SahsExtensionBase<Sahs241071>
    {
        #region Constructors

        public Sahs241071Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs241071.DeviceTypeSahs, Sahs241071.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {
        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S24.10.7.1";
        }


        #endregion
    }
}
