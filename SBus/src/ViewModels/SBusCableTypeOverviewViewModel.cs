/*
 * Overview row showing a fixed cable type text; IsCorrect is null because this row has no pass or
 * fail check.
 */
using lanleLor.SBus.Localization;

namespace lanleLor.SBus.ViewModels
{
    public class SBusCableTypeOverviewViewModel : SBusOverviewRowViewModel
    {
        public override string Caption => LocalizableStrings.Localized("CableTypeOverview");
        public override string ValueDescription => "J-Y(St)Y 2x2x0.8 mm";
        public override bool? IsCorrect => null;
    }
}
