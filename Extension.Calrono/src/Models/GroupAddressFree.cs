/*
 * A group address flattened into one number for the free format, built from a three-level address.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class GroupAddressFree : ViewModelBase
    {
        private bool _isExpanded;
        private int _subGroup;

        public GroupAddressFree(GroupAddressThreeLevel groupAddressThreeLevel)
        {
            // The main group is shifted left 3, ORed with the middle group, shifted left 8, and
            // the sub group is added. For example, 1/2/3 gives ((8|2)<<8)+3 = 2563.
            SubGroup =
              ((groupAddressThreeLevel.MainGroup << 3 | groupAddressThreeLevel.MiddleGroup) << 8) +
              groupAddressThreeLevel.SubGroup;                          
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public int SubGroup
        {
            get => _subGroup;
            set
            {
                _subGroup = value;
                OnPropertyChanged(nameof(SubGroup));
            }
        }
    }
}
