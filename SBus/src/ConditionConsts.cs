/*
 * The limits a planned S-Bus installation is checked against: cable length, current drawn on each
 * bus type, voltage drop and voltage left at a component, and how many strands and components a
 * bus takes.
 */
namespace lanleLor.SBus
{
    public static class ConditionConsts
    {
        /// <summary>Total cable length of a bus, in m.</summary>
        public const double SBusCableLengthLimit = 100;

        /// <summary>Current the S-Bus 1 supply delivers, in mA.</summary>
        public const double SBus1PowerConsumptionLimit = 500;

        /// <summary>Current the S-Bus 3 supply delivers, in mA.</summary>
        public const double SBus3PowerConsumptionLimit = 1000;

        /// <summary>Highest voltage drop up to a component, in V.</summary>
        public const double VoltageCorrectMinimum = 4;

        /// <summary>Lowest voltage a component still works with, in V.</summary>
        public const double VoltageOnComponentCorrectMinimum = 20;

        /// <summary>Highest voltage drop on the whole bus, in V.</summary>
        public const double SBusVoltageDropLimit = 4;

        public const int StrandsCountLimit = 4;

        public const int StrandsCountSBus3Limit = 8;

        /// <summary>Components (children not counted) on one S-Bus 3 strand.</summary>
        public const int ComponentsCountBus3Limit = 16;
    }
}
