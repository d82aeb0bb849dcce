/*
 * Groups the firmwares available for one device type under a display name, and raises change
 * notifications when either the name or the list is replaced. Equality and hashing use only the
 * name, so two categories with the same name but different firmware lists compare equal.
 */
using System.Collections.Generic;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Firmware.Firmwares;

namespace lanleLor.Ip.Firmware
{
    public class FirmwareCategory : ViewModelBase
    {
        private string _category;
        private IEnumerable<IFirmware> _availableFirmwares;

        public FirmwareCategory(string category, IEnumerable<IFirmware> availableFirmwares)
        {
            Category = category;
            AvailableFirmwares = availableFirmwares;
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; OnPropertyChanged(() => Category); }
        }

        public IEnumerable<IFirmware> AvailableFirmwares
        {
            get { return _availableFirmwares; }
            set { _availableFirmwares = value; OnPropertyChanged(() => AvailableFirmwares); }
        }

        protected bool Equals(FirmwareCategory other)
        {
            return string.Equals(_category, other._category);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain FirmwareCategory.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((FirmwareCategory)obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, which is consistent with string.Equals treating two null
            // names as equal.
            return (_category != null ? _category.GetHashCode() : 0);
        }
    }
}
