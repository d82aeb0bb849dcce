/*
 * The system components a strand can be planned with, for each bus type, with the current each of
 * their variants draws (in mA): one choice from each radio group and any of each checkbox group.
 * The names are what the strands and their CSV files store.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.SBus.ViewModels;

namespace lanleLor.SBus
{
    public static class SBusSystemComponentsFactory
    {
        public static ICollection<SBusSystemComponentViewModel> CreateSystemComponents()
        {
            // Each call builds new view models, so separate callers never share entries or their
            // checked state. Holds six components, three for each bus type.
            return new List<SBusSystemComponentViewModel>
            {
                Create(SBusType.SBus1, "Controller",
                    Radios("Supply", ("Standard", 40))),
                Create(SBusType.SBus1, "Room unit",
                    Radios("Display", ("Without display", 5), ("With display", 12)),
                    Checkboxes("Options", ("None", 0), ("Backlight", 8), ("Humidity sensor", 3))),
                Create(SBusType.SBus1, "Sensor module",
                    Radios("Sensors", ("One sensor", 4), ("Two sensors", 7))),
                Create(SBusType.SBus3, "Controller",
                    Radios("Supply", ("Standard", 60))),
                Create(SBusType.SBus3, "Room unit",
                    Radios("Display", ("Without display", 6), ("With display", 15)),
                    Checkboxes("Options", ("None", 0), ("Backlight", 10), ("Humidity sensor", 3))),
                Create(SBusType.SBus3, "Relay module",
                    Radios("Relays", ("Four relays", 30), ("Eight relays", 55)))
            };
        }

        public static bool ValidateComponentExistance(string name, SBusType type)
        {
            // Rebuilds the whole catalogue on each call and matches the type and the exact,
            // case-sensitive caption. Example: "Room unit" with SBus3 gives true; "Sensor module"
            // with SBus3 gives false, because it is listed only for SBus1.
            return CreateSystemComponents().Any(component => component.Type == type && component.Caption == name);
        }

        private static SBusSystemComponentViewModel Create(SBusType type, string name, params SBusPowerGroupViewModel[] groups)
        {
            var component = new SBusSystemComponentViewModel { Caption = name, Type = type };
            // Groups are added in the order they are passed, which is the order the component
            // lists them in.
            foreach (var group in groups)
            {
                component.Groups.Add(group);
            }

            return component;
        }

        private static SBusPowerGroupViewModel Radios(string caption, params (string Name, double Consumption)[] entries)
        {
            // A radio group, so exactly one of these entries is chosen.
            return Fill(new SBusPowerGroupRadiosViewModel(), caption, entries);
        }

        private static SBusPowerGroupViewModel Checkboxes(string caption, params (string Name, double Consumption)[] entries)
        {
            // A checkbox group, so any number of these entries may be chosen.
            return Fill(new SBusPowerGroupCheckboxesViewModel(), caption, entries);
        }

        /// <summary>
        /// Works for both group kinds through their common base, SBusPowerGroupViewModel.
        /// </summary>
        private static SBusPowerGroupViewModel Fill(SBusPowerGroupViewModel group, string caption, (string Name, double Consumption)[] entries)
        {
            group.Caption = caption;
            foreach (var entry in entries)
            {
                // Each tuple becomes one entry with its name and consumption in mA, in the order
                // given.
                group.Entries.Add(new SBusPowerConsumptionEntryViewModel(entry.Name, entry.Consumption));
            }

            return group;
        }
    }
}
