/*
 * Holds the S-Bus planning of the bus type shown: its strands and overview view models, the
 * components of all its strands, and the catalogue of system components. A component is added to
 * the selected strand, at the strand's position the caller gives (the end for -1; a child right
 * behind its parent), so the strand that shows it places its row there. The totals for the
 * overview run over all strands.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.SBus.Model;
using lanleLor.SBus.ViewModels;

namespace lanleLor.SBus
{
    public class SBusManager : ISBusManager
    {
        public SBusManager()
        {
            SystemComponents = SBusSystemComponentsFactory.CreateSystemComponents();
        }

        public SBusViewModel CurrentSBusViewModel { get; set; }

        public SBusStrandsViewModel StrandsViewModel { get; set; }

        public SBusOverviewViewModel OverviewModel { get; set; }

        public ObservableCollection<SBusComponent> Components => StrandsViewModel.Components;

        public ICollection<SBusSystemComponentViewModel> SystemComponents { get; }

        public void AddComponent(SBusComponent component, int index = -1)
        {
            var strand = StrandsViewModel.SelectedStrand;
            var rowsCount = strand.ComponentsRows.Count;
            if (component.Parent != null)
            {
                // A child goes right behind its parent's row.
                var parentRow = strand.ComponentsRows.FirstOrDefault(row => ReferenceEquals(row.Component, component.Parent));
                if (parentRow != null)
                {
                    index = strand.ComponentsRows.IndexOf(parentRow) + 1;
                }
            }

            component.StrandNumber = strand.Number;
            Components.Insert(index < 0 || index > rowsCount ? rowsCount : index, component);
        }

        public void RemoveComponent(SBusComponent component)
        {
            Components.Remove(component);
        }

        public void UpdateComponent(SBusComponent component)
        {
            StrandsViewModel.Strands.FirstOrDefault(strand => strand.Number == component.StrandNumber)?.UpdateCalculations();
        }

        public void RemoveStrand(SBusStrandViewModel strand)
        {
            StrandsViewModel.RemoveStrand(strand);
        }

        /// <summary>
        /// The current all components draw, in mA.
        /// </summary>
        public double CalculatePowerConsumption()
        {
            return Components.Sum(component => component.PowerConsumption);
        }

        /// <summary>
        /// The cable of all components, in m.
        /// </summary>
        public double CalculateCableLength()
        {
            return Components.Sum(component => component.CableLength);
        }

        public double GetHighestVoltageDrop()
        {
            return Components.Select(component => component.VoltageDrop).DefaultIfEmpty(0).Max();
        }
    }
}
