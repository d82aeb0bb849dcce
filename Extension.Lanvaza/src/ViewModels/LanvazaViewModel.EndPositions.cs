/*
 * Sets 1-or-0 end-position flags on a dynamic read-back object from its height, motion and
 * validity fields.
 */
#region

using lanleLor.Base.ViewModels;

#endregion

namespace lanleLor.Lanvaza.ViewModels
{
    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        private static void UpdateUpperAndLowerPositions(dynamic read)
        {
            // Upper end needs height 0, a motor that is not moving, and both validity fields
            // nonzero; any failed condition gives 0.
            read.UpperEndPosition = read.PositionHeight == 0 && read.MotorInMotion != 1 && read.SlatValid != 0 && read.PositionValid != 0 ? 1 : 0;

            read.LowerEndPosition = read.PositionHeight == LowerEndPositionConst && read.MotorInMotion != 1 && read.SlatValid != 0 && read.PositionValid != 0 ? 1 : 0;
        }
    }
}
