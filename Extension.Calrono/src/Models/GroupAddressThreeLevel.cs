/*
 * A group address as main group (0-31), middle group (0-7) and sub group (0-255), shown 1/2/3.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class GroupAddressThreeLevel : ViewModelBase
    {
        public GroupAddressThreeLevel(int mainGroup, int middleGroup, int subGroup)
        {
            MainGroup = mainGroup;
            MiddleGroup = middleGroup;
            SubGroup = subGroup;
        }

        public int MainGroup { get; }

        public int MiddleGroup { get; }

        public int SubGroup { get; }

        public override string ToString() => $"{MainGroup}/{MiddleGroup}/{SubGroup}";
    }
}
