/*
 * Holds the value-memory tab: four MemoryValueViewModel panels captioned "MemoryValue 1" to
 * "MemoryValue 4", all sharing one scaling service. Logger configuration and logger data from the
 * device are routed to a panel by their zero-based instance number, so instance 0 lands in the
 * panel captioned 1. Entering the tab switches the properties filter to logger properties before
 * it shows the memory-value help page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.Help;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.ViewModels
{
    public class MemoryValueTabViewModel : WzsViewModelBase
    {
        private readonly IWzsPropertiesFilter _wzsPropertiesFilter;
        private readonly IHelpDisplayer _helpDisplayer;
        public const int NumberOfMemoryValues = 4;
        public IEnumerable<MemoryValueViewModel> MemoryValues { get; private set; }

        public MemoryValueTabViewModel(IWzsModel wzsModel, IWzsPropertiesFilter wzsPropertiesFilter, IWzsScallingService wzsScallingService, IHelpDisplayer helpDisplayer) : base(wzsModel)
        {
            _wzsPropertiesFilter = wzsPropertiesFilter;
            _helpDisplayer = helpDisplayer;
            Caption = LocalizableStrings.Messages["MemoryValue"].ToString();

            // Range(1, 4) numbers the captions from 1, while the routing below indexes from 0.
            // ToArray fixes the four panels, so ElementAt always reaches the same instances.
            MemoryValues = Enumerable.Range(1, NumberOfMemoryValues).Select(i => new MemoryValueViewModel(LocalizableStrings.Messages["MemoryValue"] + " " + i, wzsScallingService)).ToArray();
            _helpDisplayer = helpDisplayer;
        }

        public override void Dispose()
        {
        }

        public void ApplyLoggerConfiguration(LoggerConfiguration loggerConfiguration)
        {
            // An instance number outside 0 to 3 makes ElementAt throw.
            MemoryValues.ElementAt(loggerConfiguration.InstanceNumber).ApplyLoggerConfiguration(loggerConfiguration);
        }

        public void ApplyLoggerData(LoggerData loggerData)
        {
            MemoryValues.ElementAt(loggerData.LoggerInstance).ApplyLoggerData(loggerData);
        }

        public override void OnEnter()
        {
            _wzsPropertiesFilter.ActivateLoggerProperties();
            _helpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpMemoryValues_{0}.html"));
        }
    }
}
