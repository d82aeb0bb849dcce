/*
 * Switches the program between the bus and its own simulated devices, and remembers which
 * simulated device the user picked.
 */
using System;

namespace lanleLor.Base.Interfaces
{
    public interface ISimulationMode
    {
        bool IsEnabled { get; }
        string SelectedDevice { get; set; }
        void Enable();
        void Disable();
        event Action SimulationModeChanged;
    }
}
