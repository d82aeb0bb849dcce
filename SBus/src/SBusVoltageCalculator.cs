/*
 * Voltage drop on the cable up to a component and the voltage left at the component. The cable is
 * J-Y(St)Y 2x2x0.8 mm: a pair of copper conductors of 0.8 mm, so the current that flows to the
 * component and the ones behind it (BeginingPowerConsumption, in mA) drops the voltage on both
 * wires of its cable length.
 */
using System;
using lanleLor.SBus.Model;

namespace lanleLor.SBus
{
    public static class SBusVoltageCalculator
    {
        /// <summary>Conductivity of copper, in m/(Ohm mm²).</summary>
        private const double CopperConductivity = 56;

        private const double ConductorDiameter = 0.8;

        private const double SBus1SupplyVoltage = 24;

        private const double SBus3SupplyVoltage = 28;

        /// <summary>Resistance of one metre of cable, there and back, in Ohm.</summary>
        private static readonly double LoopResistancePerMetre =
            2 / (CopperConductivity * Math.PI * ConductorDiameter * ConductorDiameter / 4);

        /// <summary>
        /// The drop on the component's own cable, in V; the strand adds the drops of the cables
        /// before it.
        /// </summary>
        public static double GetVoltageDrop(SBusComponent component)
        {
            return component.CableLength * LoopResistancePerMetre * component.BeginingPowerConsumption / 1000;
        }

        /// <summary>
        /// The supply voltage of the bus less the drop up to the component, in V.
        /// </summary>
        public static double GetVoltageOnComponent(SBusComponent component, SBusType type, SBusComponent firstStrandComponent)
        {
            var supplyVoltage = type == SBusType.SBus3 ? SBus3SupplyVoltage : SBus1SupplyVoltage;
            return supplyVoltage - component.VoltageDrop;
        }
    }
}
