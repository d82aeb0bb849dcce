/*
 * Overview row for total cable length, shown in metres rounded to two decimals and correct while
 * at or below the cable length limit.
 */
using System;
using lanleLor.SBus.Localization;

namespace lanleLor.SBus.ViewModels
{
    public class SBusCableLengthOverviewViewModel : SBusOverviewRowViewModel
    {
        public override string Caption =>
            string.Format(LocalizableStrings.Localized("CableLengthOverview"), ConditionConsts.SBusCableLengthLimit);

        public override string ValueDescription => Math.Round(Value, 2) + " m";
        public override bool? IsCorrect => Value <= ConditionConsts.SBusCableLengthLimit;
    }
}
