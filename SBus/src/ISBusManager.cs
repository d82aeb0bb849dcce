/*
 * A contract for the service that holds the bus components and their view models. It adds, removes
 * and updates components, removes strands, and computes totals for power draw and cable length as
 * well as the highest voltage drop.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using lanleLor.SBus.Model;
using lanleLor.SBus.ViewModels;

namespace lanleLor.SBus
{
    public interface ISBusManager
    {
        SBusViewModel CurrentSBusViewModel { get; set; }

        void AddComponent(SBusComponent component, int index = -1);
        void RemoveComponent(SBusComponent component);
        void UpdateComponent(SBusComponent component);
        ObservableCollection<SBusComponent> Components { get; }
        ICollection<SBusSystemComponentViewModel> SystemComponents { get; }
        void RemoveStrand(SBusStrandViewModel strand);
        SBusStrandsViewModel StrandsViewModel { get; set; }
        SBusOverviewViewModel OverviewModel { get; set; }
        double CalculatePowerConsumption();
        double CalculateCableLength();
        double GetHighestVoltageDrop();
    }
}
