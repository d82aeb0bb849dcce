/*
 * Builds 16 localized relative-dimming labels: seven upward percentages from 100 % down to 1 %,
 * then up-stop and down-stop, then seven downward percentages from 1 % up to 100 %.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Localization;

namespace Extension.DALI.Communication
{
    public class RelativeDimmingLabelCreator
    {
        public List<string> CreateLabels()
        {
            var upPattern = (string)LocalizableStrings.Messages["UpPattern"];
            var downPattern = (string)LocalizableStrings.Messages["DownPattern"];
            var allPercents = (string)LocalizableStrings.Messages["Stop"];

            var percentages = new List<string>(){ "100 %", "50 %", "25 %", "12 %", "6 %", "3 %", "1 %" };
            // ToList fixes the up labels before the percentages list is reversed below.
            var percentageLabels = percentages.Select(percent => string.Format(upPattern, percent)).ToList();
            percentageLabels.Add(string.Format(upPattern, allPercents));
            percentageLabels.Add(string.Format(downPattern, allPercents));

            // Reverse works in place, so the down labels run from 1 % to 100 %, mirroring the up
            // labels around the stop entries.
            percentages.Reverse();
            percentageLabels.AddRange(percentages.Select(percent => string.Format(downPattern, percent)));

            return percentageLabels;
        }
    }
}
