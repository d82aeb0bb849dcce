/*
 * Ties device class Sahs81071 to the SAH/S extension base and passes its device type and output
 * count constants. Everything apart from the product line string is inherited.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Extensions.Sahs
{
    using Devices.Sahs;

    public class Sahs81071Extension : SahsExtensionBase<Sahs81071>
    {
        #region Constructors

        public Sahs81071Extension(IBranding branding, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Sahs81071.DeviceTypeSahs, Sahs81071.NumberOfOutputsSahs, communicationController, connectionController, messageBoxService)
        {
        }

        protected override string GetBaseProductLine()
        {
            return "SAH/S8.10.7.1";
        }

        #endregion
    }
}
