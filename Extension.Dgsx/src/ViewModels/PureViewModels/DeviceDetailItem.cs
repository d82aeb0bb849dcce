/*
 * One line of the details tab's list: a ballast or a group of one output, with its name and last level.
 */
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Model;
using lanleLor.Base.ViewModels;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class DeviceDetailItem : ViewModelBase
    {
        private string _name;
        private byte _level;

        public DeviceDetailItem(ItemType type, byte number)
        {
            Type = type;
            Number = number;
        }

        public ItemType Type { get; }

        public byte Number { get; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public byte Level
        {
            get { return _level; }
            set
            {
                _level = value;
                OnPropertyChanged(nameof(Level));
            }
        }

        public override string ToString()
        {
            return Name ?? (Type.IsGroup() ? $"G{Number + 1}" : $"{Number + 1}");
        }
    }
}
