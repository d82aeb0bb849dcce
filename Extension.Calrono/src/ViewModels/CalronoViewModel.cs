/*
 * Builds the extension's tabs from the coupler's mode. A repeater gets only the configuration tab,
 * and any other mode gets the two line-direction tabs and the filter table. The first tab becomes
 * current, and the filter-table read is scheduled last.
 */
using System.Collections.Generic;
using System.Threading;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.Models;

namespace lanleLor.Calrono.ViewModels
{
    public class CalronoViewModel : ExtensionViewModelBase
    {
        public CalronoViewModel(ICalronoDevice device, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, ICultureInformationProvider cultureInformationProvider)
        {
            // Logs both the provider's culture and the current thread's cultures at creation.
            Logger.GetLogger().LogInfo($"Actual culture when creating  LK/S: {cultureInformationProvider.GetCurrentCultureInfo().Name}");
            Logger.GetLogger().LogInfo($"Thready culture when creating LK/S: {Thread.CurrentThread.CurrentCulture}, {Thread.CurrentThread.CurrentUICulture}");

            ExtensionTabsViewModels = new List<TabItemViewModelBase>();
            if (device.CalronoMode == CalronoMode.Repeater)
            {
                // The caption in the object initializer is set after the constructor runs, so it
                // replaces the one the constructor set.
                ExtensionTabsViewModels.Add(new ConfigurationViewModel(device, helpDisplayer)
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(Localization.LocalizableStrings.Messages, "Configuration", "Configuration")
                });
            }
            else
            {
                ExtensionTabsViewModels.Add(new LineSettingsViewModel(device,Line.MainLine, helpDisplayer)
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(Localization.LocalizableStrings.Messages, "MainLineToSubline", "Main to subline")
                });

                ExtensionTabsViewModels.Add(new LineSettingsViewModel(device, Line.SubLine, helpDisplayer)
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(Localization.LocalizableStrings.Messages, "SublineToMainLine", "Subline to mainline")
                });

                // Its constructor subscribes to the device's read events, so it must exist before
                // the read is scheduled below.
                ExtensionTabsViewModels.Add(new FilterTableViewModel(device, dispatcherService)
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(Localization.LocalizableStrings.Messages, "FilterTable", "Filter table")
                });
            }

            // Both branches add at least one tab, so index 0 always exists.
            CurrentViewModel = ExtensionTabsViewModels[0];

            // The read is scheduled in repeater mode too, where no filter-table tab is listening.
            device.ScheduleFilterTableRead();
        }
    }
}
