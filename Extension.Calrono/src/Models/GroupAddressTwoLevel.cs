/*
 * A group address as main group and an 11-bit sub group, built from a three-level address: 1/2/3
 * becomes 1/515.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class GroupAddressTwoLevel : ViewModelBase
    {
        public GroupAddressTwoLevel(GroupAddressThreeLevel groupAddressThreeLevel)
        {
            MainGroup = groupAddressThreeLevel.MainGroup;
            SubGroup = (groupAddressThreeLevel.MiddleGroup << 8) + groupAddressThreeLevel.SubGroup;
        }

        public int MainGroup { get; }

        public int SubGroup { get; }

        public override string ToString() => $"{MainGroup}/{SubGroup}";
    }
}
