/*
 * Turns a device's slat reading into percentage text on both the read object and this view model,
 * or into dashes when the reading cannot be shown.
 */
namespace lanleLor.Lanvaza.ViewModels
{
    using System;
    using Base.ViewModels;

    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        private void ProcessPositionSlat(dynamic read)
        {
            // Any mode other than 0 skips the calculation and blanks all three fields below.
            if (read.Mode == 0)
            {
                // For example, slat 50 with LowerEndPositionConst 200 gives 100*50/200 = 25, shown
                // as "25 %"; {0:0} rounds to a whole percent.
                read.PositionSlatPercentage = read.SlatValid != 0
                    ? string.Format("{0:0} %", 100.0 * (int)Convert.ChangeType(read.PositionSlat, typeof(int)) / (double)Convert.ChangeType(LowerEndPositionConst, typeof(double)))
                    : "-";
                // This is the same figure with the raw slat value added, as in "25 % (50)".
                PositionSlat = read.SlatValid != 0
                        ? string.Format("{0:0} % ({1})", 100.0 * (int)Convert.ChangeType(read.PositionSlat, typeof(int)) / (double)Convert.ChangeType(LowerEndPositionConst, typeof(double)), read.PositionSlat)
                        : "-";
                return;
            }
            read.PositionSlatPercentage = "-";
            read.SlatSteps = "-";
            PositionSlat = "-";
        }
    }
}
