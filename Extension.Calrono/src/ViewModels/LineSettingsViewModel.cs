/*
 * Builds the settings tab for one coupling direction. The Line given picks either the main-line or
 * the sub-line configurations from the device. The tab groups them into lists for the two
 * group-address ranges, individual (PA) addresses, broadcast, and the other repeat and
 * confirmation options. Every list item is filled once, at construction, by calling the getter
 * passed for it, so the tab shows a snapshot of the device configuration. Entering the tab shows
 * the help page.
 */
using System;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.Localization;
using lanleLor.Calrono.Models;

namespace lanleLor.Calrono.ViewModels
{
    public class LineSettingsViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Tells which direction this tab shows; it is compared against Line.MainLine in the
        /// constructor.
        /// </summary>
        public Line Line { get; }

        private readonly IHelpDisplayer _helpDisplayer;

        public SettingsListViewModel GroupTelegrams0To13 { get; private set; }
        public SettingsListViewModel GroupTelegrams14To31 { get; private set; }
        public SettingsListViewModel PhysicalAddressFilterSettings { get; private set; }
        public SettingsListViewModel BroadcastFilterSettings { get; private set; }
        public SettingsListViewModel OtherSettings { get; }

        public LineSettingsViewModel(ICalronoDevice device, Line line, IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;
            Line = line;
     
            // Created before the two initializers run, because both of them add items to it and
            // would throw a NullReferenceException if it were still null.
            OtherSettings =
                new SettingsListViewModel(Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "OtherSettings", "Other settings"));

            // Any value other than Line.MainLine selects the sub-line configuration.
            InitializeGroupRelatedPropertyViewModels(line == Line.MainLine
                ? device.MainLineGroupCommunicationConfiguration
                : device.SubLineGroupCommunicationConfiguration);

            InitializeIaRelatedPropertyViewModels(line == Line.MainLine
                ? device.MainLineIndividuallyAddressedCommunicationConfiguration
                : device.SubLineIndividuallyAddressedCommunicationConfiguration);
        }

        /// <summary>
        /// Both group ranges get Filter, Block and Forward items, and the repeat option goes into
        /// OtherSettings.
        /// </summary>
        private void InitializeGroupRelatedPropertyViewModels(CalronoLineConfiguration lineConfiguration)
        {
            var groupRecordHandlersHeader = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Groups", "Groups");

            // The getters are passed as lambdas so that CreateSettingsListViewModel reads only the
            // properties it includes.
            GroupTelegrams0To13 = CreateSettingsListViewModel(true, true, true, $"{groupRecordHandlersHeader} 0..13 (=1...28.671)",
                () => lineConfiguration.GroupTelegrams0To13Filter,
                () => lineConfiguration.GroupTelegrams0To13Route,
                () => lineConfiguration.GroupTelegrams0To13Block);

            GroupTelegrams14To31 = CreateSettingsListViewModel(true, true, true, $"{groupRecordHandlersHeader} 14..31 (=28.672...65.535)",
                () => lineConfiguration.GroupTelegrams14To31Filter,
                () => lineConfiguration.GroupTelegrams14To31Route,
                () => lineConfiguration.GroupTelegrams14To31Block);

            OtherSettings.Add("RepeatGroupTransmissionErrors",
                new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "RepeatGroupTransmissionErrors", "Repeat group transmissions errors"),
                    Value = lineConfiguration.RepeatGroupTransmissionErrors
                });
        }

        private void InitializeIaRelatedPropertyViewModels(CalronoLineConfiguration lineConfiguration)
        {
            // Broadcast gets no filter item and PA gets no forward item, so null is passed for
            // those getters; their include flags are false, so they are never called.
            BroadcastFilterSettings = CreateSettingsListViewModel(false, true, true, Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Broadcast", "Broadcast"),
                null,
                () => lineConfiguration.BroadcastFilterSettingsRoute,
                () => lineConfiguration.BroadcastFilterSettingsBlock);

            // The keys added to OtherSettings here and in the group initializer must all differ,
            // because the underlying dictionary rejects duplicates.
            OtherSettings.Add("RepeatPaTransmissionErrors",
                new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "RepeatPaTransmissionErrors", "Repeat PA transmissions errors"),
                    Value = lineConfiguration.RepeatPaTransmissionErrors
                });

            OtherSettings.Add("RepeatBroadcastTransmissionErrors",
                new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "RepeatBroadcastTransmissionErrors", "Repeat broadcast transmission errors"),
                    Value = lineConfiguration.RepeatBroadcastTransmissionErrors
                });

            // The confirmation mode string is itself looked up as a resource key, with the
            // localized Invalid text passed as the fallback.
            OtherSettings.Add("TelegramConfirmationMode",
                new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "TelegramConfirmation", "Telegram confirmation"),
                    Value = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages,lineConfiguration.TelegramConfirmationMode, Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Invalid", "Invalid"))
                });
            
            PhysicalAddressFilterSettings = CreateSettingsListViewModel(true, false, true, Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "PA", "PA"),              
                () => lineConfiguration.PhysicalAddressFilterSettingsFilter,
                null,
                () => lineConfiguration.PhysicalAddressFilterSettingsBlock);
        }

        /// <summary>
        /// Items are added in the order Filter, Block, Forward regardless of parameter order, under
        /// the keys Filter, Block and Route. An initializer is invoked only when its include flag
        /// is set, so it may be null otherwise; a null initializer with its flag set would throw.
        /// </summary>
        private SettingsListViewModel CreateSettingsListViewModel(bool includeFilter, bool includeRoute, bool includeBlock, string caption, Func<Status> filterInitializer, Func<Status> routeInitialize, Func<Status> blockInitializer)
        {
            var viewModel = new SettingsListViewModel(caption);
            if (includeFilter)
            {
                viewModel.Add("Filter", new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Filter", "Filter"),
                    Value = filterInitializer()
                });
            }
            if (includeBlock)
            {
                viewModel.Add("Block", new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Block", "Block"),
                    Value = blockInitializer()
                });
            }
            if (includeRoute)
            {
                viewModel.Add("Route", new SettingsItemViewModelBase
                {
                    Caption = Base.Localization.LocalizationUtils.TranslateSafely(LocalizableStrings.Messages, "Forward", "Forward"),
                    Value = routeInitialize()
                });
            }

            return viewModel;
        }

        /// <summary>
        /// Uses the same help page pattern as the configuration tab, with the placeholder left for
        /// GetHelpSource.
        /// </summary>
        public override void OnEnter() => _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Calrono.Help.CALRONOHelp_{0}.html"));
    }
}
