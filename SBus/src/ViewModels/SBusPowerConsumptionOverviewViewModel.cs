/*
 * Overview row for total power consumption in mA, where both the limit shown in the caption and
 * the one checked depend on the bus type given to the constructor.
 */
using System;
using lanleLor.SBus.Localization;

namespace lanleLor.SBus.ViewModels
{
    public class SBusPowerConsumptionOverviewViewModel : SBusOverviewRowViewModel
    {
        private readonly SBusType _type;

        public SBusPowerConsumptionOverviewViewModel(SBusType type)
        {
            _type = type;
        }

        public override string Caption => string.Format(LocalizableStrings.Localized("PowerConsumptionOverview"),
            _type == SBusType.SBus1 ? ConditionConsts.SBus1PowerConsumptionLimit : ConditionConsts.SBus3PowerConsumptionLimit);

        public override string ValueDescription => Math.Round(Value, 2) + " mA";

        public override bool? IsCorrect
        {
            get
            {
                // Any type other than SBus3 is checked against the SBus1 limit; a value exactly at
                // the limit counts as correct.
                if (_type == SBusType.SBus3)
                {
                    return Value <= ConditionConsts.SBus3PowerConsumptionLimit;
                }

                return Value <= ConditionConsts.SBus1PowerConsumptionLimit;
            }
        }
    }
}
