/*
 * Checks two S-Bus rules, each on a fresh SBusProgram: how the manager adds up voltage drop along
 * a strand as components are added, and how the zero-consumption "None" entry of a room unit's
 * checkbox options excludes the other entries.
 */
using System.Linq;
using lanleLor.SBus;
using lanleLor.SBus.Model;
using lanleLor.SBus.ViewModels;
using Xunit;

namespace Tests.SBus
{
    public class SBusRulesTests
    {
        /// <summary>
        /// 10 m of 2x0.8 mm copper carrying 100 mA drop 0.071 V; the component behind adds its own
        /// cable's drop, and the voltage left is the supply's less the drop.
        /// </summary>
        [Fact]
        public void VoltageDrop_GrowsWithCableAndCurrent_AndAddsUpAlongTheStrand()
        {
            var program = new SBusProgram();
            program.Manager.AddComponent(new SBusComponent { Name = "Controller", CableLength = 10, PowerConsumption = 60 });
            program.Manager.AddComponent(new SBusComponent { Name = "Sensor module", CableLength = 20, PowerConsumption = 40 });
            var rows = program.SelectedStrand.ComponentsRows;

            // The first row's beginning consumption is the sum of both components, 60 + 40 = 100,
            // so the first cable carries the load of the whole strand.
            Assert.Equal(100, rows[0].BeginingPowerConsumption);
            Assert.Equal(0.0711, rows[0].VoltageDrop, 4);
            // The second row adds its own cable's drop to the first row's 0.0711; 0.0568 is about
            // 0.0711 × 2 × 40/100, which is twice the length carrying 40 of the 100.
            Assert.Equal(0.0711 + 0.0568, rows[1].VoltageDrop, 4);
            // The voltage on a component is the 24 V supply less the drop accumulated up to that
            // component.
            Assert.Equal(24 - rows[1].VoltageDrop, rows[1].VoltageOnComponent, 6);
            Assert.True(rows[1].IsVoltageCorrect);
        }

        [Fact]
        public void CheckboxVariants_TheNoneVariantExcludesTheOthers()
        {
            var roomUnit = new SBusManager().SystemComponents.First(c => c.Type == SBusType.SBus1 && c.Caption == "Room unit");
            var options = (SBusPowerGroupCheckboxesViewModel)roomUnit.Groups.Last();
            // InitSelection runs before anything else, and it leaves the None entry checked.
            options.InitSelection();
            var none = options.EntriesCheckeable.Single(e => e.Consumption == 0);
            Assert.True(none.IsChecked);

            options.EntriesCheckeable.Single(e => e.Caption == "Backlight").IsChecked = true;
            options.EntriesCheckeable.Single(e => e.Caption == "Humidity sensor").IsChecked = true;
            Assert.False(none.IsChecked);
            // 11 is the sum of the consumptions of the two checked entries.
            Assert.Equal(11, options.PowerConsumption);

            none.IsChecked = true;
            // Checking None clears every other entry, so the selection holds only None.
            Assert.Equal(new[] { "None" }, options.SelectedItems.Select(e => e.Caption).ToArray());

            none.IsChecked = false;
            // Unchecking None while it is the only selection leaves it checked, so the selection
            // is not left empty.
            Assert.True(none.IsChecked);
        }
    }
}
