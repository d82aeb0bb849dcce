/*
 * Overview row for the highest voltage drop, shown in volts rounded to two decimals and correct
 * while at or below the limit.
 */
using System;
using lanleLor.SBus.Localization;

namespace lanleLor.SBus.ViewModels
{
    public class SBusVoltageDropOverviewViewModel : SBusOverviewRowViewModel
    {
        public override string Caption => LocalizableStrings.Localized("VoltageDropOverview");

        public override string ValueDescription => Math.Round(Value, 2) + " V";
        public override bool? IsCorrect => Value <= ConditionConsts.SBusVoltageDropLimit;
    }
}
