/*
 * Describes one entry in the detail list by type and number, with a display text built from the
 * rendered type, the one-based number and the name. Equality and hashing use only the type and
 * number, so two items with the same type and number are equal even when their names differ.
 */
using Extension.DALI.Model;
using lanleLor.Talmevio.ExtensionMethods;
using System.ComponentModel;

namespace lanleLor.Talmevio.ViewModels.Dali.Detail
{
    public class DeviceDetailItem : INotifyPropertyChanged
    {
        private string _name;

        private string _itemInformation;

        private ItemType _itemType;

        /// <summary>
        /// Changing Type does not rebuild ItemInformation; only construction and Name changes
        /// rebuild it.
        /// </summary>
        public ItemType Type
        {
            get { return _itemType; }
            internal set
            {
                _itemType = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Name raises no notification of its own; only the rebuilt ItemInformation is announced.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                _name = value; 
                RenderItemInformation();
            }
        }

        public byte Number { get; }

        public string ItemInformation
        {
            get { return _itemInformation; }
            private set
            {
                _itemInformation = value;
                OnPropertyChanged(nameof(ItemInformation));
            }
        }
        
        /// <summary>
        /// At construction Name is still null, so the text ends with a trailing space after the
        /// number; Number 0 is shown as 1.
        /// </summary>
        public DeviceDetailItem(ItemType type, byte number)
        {
            Type = type;
            Number = number;
            RenderItemInformation();
        }

        protected bool Equals(DeviceDetailItem other)
        {
            return _itemType == other._itemType && Number == other.Number;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The exact types must match, so an instance of a derived type never equals a base
            // instance.
            if (obj.GetType() != GetType())
                return false;

            return Equals((DeviceDetailItem) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same two fields that Equals compares, so equal items get equal
                // hashes; unchecked lets the multiplication wrap instead of throwing.
                return ((int) _itemType*397) ^ Number.GetHashCode();
            }
        }

        private void RenderItemInformation()
        {
            ItemInformation = $"{Type.Render()} {Number + 1} {Name}";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
