/*
 * Builds a legend with one entry for each ErrorStatus value, pairing its localized label, looked
 * up by the enum member's name, with the Status from ConvertToStatus.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using Extension.Uds.Localization;
using Extension.Uds.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Uds.ViewModels
{
    public class LegendViewModelItem
    {
        public string ErrorStatusLabel { get; private set; }
        public lanleLor.Base.Status Status { get; private set; }

        public LegendViewModelItem(string label, lanleLor.Base.Status status)
        {
            ErrorStatusLabel = label;
            Status = status;
        }
    }

    public class LegendViewModel
    {
        public IEnumerable<LegendViewModelItem> Items { get; }

        public LegendViewModel()
        {
            // The list is built once and stored as an array, so it does not change afterwards.
            Items = Enum.GetValues(typeof(ErrorStatus)).Cast<ErrorStatus>().Select(es => new LegendViewModelItem(LocalizableStrings.Messages[es.ToString()].ToString(), es.ConvertToStatus())).ToArray();
        }
    }
}
