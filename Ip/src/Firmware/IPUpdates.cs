/*
 * Builds the firmware catalogue shown to the user from an IFirmwareProvider. It creates one
 * FirmwareCategory per distinct device type among the available firmwares, names each by that
 * type's DescriptionAttribute, and lists its firmwares with the highest EcuVersion first.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Utils;

namespace lanleLor.Ip.Firmware
{
    public class IPUpdates : INotifyPropertyChanged
    {
        private IEnumerable<FirmwareCategory> _firmwareCategories;

        public IFirmwareProvider FirmwareProvider { get; private set; }

        public IPUpdates(IFirmwareProvider firmwareProvider)
        {
            FirmwareProvider = firmwareProvider;
            // With no firmware list, FirmwareCategories stays null rather than empty.
            if (firmwareProvider.AvailableFirmwares == null) return;
            var deviceTypes =
                from f in firmwareProvider.AvailableFirmwares
                select f.DesignatedDeviceType;
            // The queries are deferred, so each enumeration rereads AvailableFirmwares and builds
            // new FirmwareCategory objects. Firmwares for types A, B and A yield two categories,
            // with both A firmwares in the A category.
            FirmwareCategories =
                from d in deviceTypes.Distinct()
                select new FirmwareCategory(
                    ReflectionUtils.ExtractAttributeFromEnumValue<DescriptionAttribute>(d).Description,
                    from f in firmwareProvider.AvailableFirmwares
                    where f.DesignatedDeviceType == d
                    orderby f.EcuVersion descending
                    select f);
        }

        public IEnumerable<FirmwareCategory> FirmwareCategories
        {
            get { return _firmwareCategories; }
            set { _firmwareCategories = value; OnPropertyChanged("FirmwareCategories"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when someone has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
