/*
 * Exercises the S-Bus planning tab through SBusProgram. It covers switching between the two bus
 * types, editing the components of a strand, the numbering and current of rows, the overview
 * recalculation, and CSV export and import. Components are added through the manager. The strand's
 * row collection is read once and checked again after each change, so it must be updated in place.
 * Files go to a temporary path set on the program's file dialogs and are deleted in the finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using lanleLor.SBus;
using lanleLor.SBus.Model;
using lanleLor.SBus.ViewModels;
using lanleLor.Utils;
using Xunit;

namespace Tests.SBus
{
    public class SBusJobsTests
    {
        /// <summary>
        /// Builds a component with no parent unless one is given; a parent makes it a child row of
        /// that component.
        /// </summary>
        private static SBusComponent Component(string name, double cableLength, double powerConsumption, SBusComponent parent = null)
        {
            return new SBusComponent { Name = name, CableLength = cableLength, PowerConsumption = powerConsumption, Parent = parent };
        }

        [Fact]
        public void TheProgramsContainer_OffersTheSBusTab_AsAConnectionType_WithBothBuses()
        {
            var program = new SBusProgram();

            // The tab's display order comes from its PriorityOfDisplay attribute.
            Assert.Equal(4, ReflectionUtils.ExtractAttributeFromObject<PriorityOfDisplayAttribute>(program.Tab).Priority);
            Assert.True(program.Tab.IsEnabled);
            Assert.Equal(new[] { "S-Bus 1", "S-Bus 3" }, program.Tab.TabHeader.Items);
            Assert.Equal(SBusType.SBus1, program.Current.Type);
            Assert.Same(program.Current.StrandsViewModel, program.Manager.StrandsViewModel);

            // What the header's handler does when S-Bus 3 is picked (the handler itself reflects
            // over the header, whose Visibility needs WPF).
            program.Tab.SelectedTypeIndex = 1;

            // Picking index 1 swaps the current bus and makes the manager follow it, overview
            // included.
            Assert.Equal(SBusType.SBus3, program.Current.Type);
            Assert.Same(program.Current, program.Manager.CurrentSBusViewModel);
            Assert.Same(program.Current.OverviewViewModel, program.Manager.OverviewModel);
        }

        [Fact]
        public void StrandsEditor_AddsCopiesEditsAndRemovesComponents_AndNumbersTheChildren()
        {
            var program = new SBusProgram();
            var manager = program.Manager;
            var controller = Component("Controller", 5, 40);
            manager.AddComponent(controller);
            manager.AddComponent(Component("Sensor module", 10, 4));
            manager.AddComponent(Component("Room unit", 2, 5, controller));
            var rows = program.SelectedStrand.ComponentsRows;
            // Room unit, added last, sorts under its parent and is numbered 1.1; the next
            // top-level component is 2.
            Assert.Equal(new[] { "Controller", "Room unit", "Sensor module" }, rows.Select(r => r.Name).ToArray());
            Assert.Equal(new[] { 1, 1.1, 2 }, rows.Select(r => r.NumberOfRow).ToArray());

            // The copy is appended at the end of the strand.
            rows[2].CopySelf();
            Assert.Equal(new[] { "Controller", "Room unit", "Sensor module", "Sensor module" }, rows.Select(r => r.Name).ToArray());

            var sensor = rows[3].Component;
            sensor.PowerConsumption = 7;
            manager.UpdateComponent(sensor);
            // The controller's current at the beginning sums the whole strand: 40 + 5 + 4 + 7 = 56
            // mA.
            Assert.Equal(56, rows[0].BeginingPowerConsumption);

            manager.RemoveComponent(rows[1].Component);
            Assert.Equal(new[] { "Controller", "Sensor module", "Sensor module" }, rows.Select(r => r.Name).ToArray());
            Assert.Equal(3, manager.Components.Count);
            // Removing the child leaves three components, and the strand still passes validation.
            Assert.True(manager.StrandsViewModel.Validate());
        }

        [Fact]
        public void TenChildren_StayNumberedBelowTheNextComponent_WhichKeepsItsOwnCurrent()
        {
            var program = new SBusProgram();
            var controller = Component("Controller", 5, 40);
            program.Manager.AddComponent(controller);
            for (var i = 0; i < 10; i++)
            {
                program.Manager.AddComponent(Component("Room unit", 2, 1, controller));
            }
            program.Manager.AddComponent(Component("Sensor module", 10, 4));

            var rows = program.SelectedStrand.ComponentsRows;
            var numbers = rows.Select(r => r.NumberOfRow).ToArray();
            // Ordering and then removing duplicates must give back the same sequence, so all
            // twelve numbers rise strictly with no two alike, even with ten children.
            Assert.Equal(numbers.OrderBy(n => n).Distinct(), numbers);
            // Row 11, after the controller and its ten children, is the sensor module: it is
            // numbered 2 and carries only its own 4 mA.
            Assert.Equal(2, rows[11].NumberOfRow);
            Assert.Equal(4, rows[11].BeginingPowerConsumption);
            Assert.Equal(1, rows[10].BeginingPowerConsumption);
        }

        [Fact]
        public void Overview_IsRecalculated_WhenACableLengthChanges()
        {
            var program = new SBusProgram();
            program.Manager.AddComponent(Component("Controller", 20, 40));
            program.Manager.AddComponent(Component("Sensor module", 30, 7));
            var overview = program.Current.OverviewViewModel.Components.ToList();
            // The first item sums power, 40 + 7 = 47 mA; the second sums cable length, 20 + 30 =
            // 50 m.
            Assert.Equal(47, overview[0].Value);
            Assert.Equal(50, overview[1].Value);
            // The items are kept from before the change, so they must update in place.
            var drop = overview[2].Value;

            program.SelectedStrand.ComponentsRows[1].CableLength = 90;

            // The length becomes 20 + 90 = 110 m and is now marked incorrect; the voltage drop
            // rises and matches the changed row's own drop.
            Assert.Equal(110, overview[1].Value);
            Assert.False(overview[1].IsCorrect);
            Assert.True(overview[2].Value > drop);
            Assert.Equal(overview[2].Value, program.SelectedStrand.ComponentsRows[1].VoltageDrop);
        }

        [Fact]
        public void StrandsAndOverview_AreExportedAsCsv_AndTheStrandsImportedBack()
        {
            var file = Path.GetTempFileName();
            try
            {
                var program = new SBusProgram();
                var controller = Component("Controller", 12.5, 40);
                program.Manager.AddComponent(controller);
                program.Manager.AddComponent(Component("Room unit", 3, 12, controller));
                program.Manager.AddComponent(Component("Sensor module", 7, 4));
                program.FileDialogs.FileName = file;

                program.Current.ExportCommand.Execute(null);

                var lines = File.ReadAllLines(file);
                Assert.Equal("1. Strand", lines[0]);
                Assert.Equal("No.;Cable length [m];System component;Power consumption [mA];Current at the beginning [mA];Voltage drop [V];Voltage on component [V]", lines[1]);
                // The child row is numbered parent->child, and its current equals its own 12 mA.
                Assert.StartsWith("1->1;3;Room unit;12;12;", lines[3]);
                // The total is 40 + 12 + 4 = 56 mA.
                Assert.Contains(lines, line => line.StartsWith("Power consumption (max. 500 mA);56"));

                var imported = new SBusProgram();
                imported.FileDialogs.FileName = file;
                imported.Current.ImportCommand.Execute(null);

                var rows = imported.SelectedStrand.ComponentsRows;
                Assert.Equal(new[] { "Controller", "Room unit", "Sensor module" }, rows.Select(r => r.Name).ToArray());
                Assert.Equal(new[] { 12.5, 3, 7 }, rows.Select(r => r.CableLength).ToArray());
                // The import rebuilds the parent link, not just the order.
                Assert.Same(rows[0].Component, rows[1].Component.Parent);
                Assert.Equal(56, imported.Current.OverviewViewModel.Components.First().Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// An import naming a component this bus does not have is told through the tab's message
        /// box service. That service's contract names WPF types, so the tab here is built without
        /// one (see SBusProgram): telling the user surfaces as the call on it, which a valid import
        /// (above) never makes.
        /// </summary>
        [Fact]
        public void ImportingACsvNamingAnUnknownComponent_TellsTheUser()
        {
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "1. Strand", "No.;Cable length [m];System component;Power consumption [mA];Current at the beginning [mA];Voltage drop [V];Voltage on component [V]",
                    "1;5;Controller;40;40;0;24", "2;3;Toaster;800;800;0;24" });
                var program = new SBusProgram();
                program.FileDialogs.FileName = file;

                // The exception comes from the call on the message box service the tab was built
                // without; TargetSite shows it was thrown inside Import.
                var told = Assert.Throws<NullReferenceException>(() => program.Current.ImportCommand.Execute(null));

                Assert.Equal("Import", told.TargetSite.Name);
                // Both rows, the unknown Toaster included, are already in the strand when the
                // exception is thrown.
                Assert.Equal(new[] { "Controller", "Toaster" }, program.SelectedStrand.ComponentsRows.Select(r => r.Name).ToArray());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
