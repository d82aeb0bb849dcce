/*
 * Turns a dynamic read result's height into text: mode 2 gives an open or closed message, other
 * modes give a percentage of LowerEndPositionConst, and an invalid position gives "-". The
 * PositionHeight label shows the percentage plus the raw value in every mode, then the end
 * positions are refreshed from the same read.
 */
using System;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Localization;

namespace lanleLor.Lanvaza.ViewModels
{
    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        private void ProcessPositionHeight(dynamic read)
        {            
            if (read.Mode == 2)
            {
                if (read.PositionValid == 0)
                {
                    // Set percentage to '-'
                    read.PositionHeightPercentage = "-";
                }
                else
                {
                    // Only a height of exactly zero reads as open; any other valid height shows
                    // closed.
                    read.PositionHeightPercentage = 
                        read.PositionHeight == 0 
                        ? LocalizableStrings.Messages["Open"] 
                        : LocalizableStrings.Messages["Close"];
                }
            }
            else
            {
                // Example: height 128 with LowerEndPositionConst 255 gives 12800 / 255 = 50.2,
                // which "{0:0}" rounds to "50 %"; the label below becomes "50 % (128)".
                string positionHeightText = read.PositionValid == 0
                    ? "-"
                    : string.Format("{0:0} %", 
                      (100d * (int)Convert.ChangeType(read.PositionHeight, typeof(int)))
                      / (double)Convert.ChangeType(LowerEndPositionConst, typeof(double)));

                read.PositionHeightPercentage = positionHeightText;
            }

            // Also set value show label
            PositionHeight = (read.PositionValid == 0)
                ? "-"
                : string.Format("{0:0} % ({1})",
                    100d * (int)Convert.ChangeType(read.PositionHeight, typeof(int))
                    / (double)Convert.ChangeType(LowerEndPositionConst, typeof(double)),
                    read.PositionHeight);

            // Runs last, after both texts are set.
            UpdateUpperAndLowerPositions(read);
        }
    }
}
