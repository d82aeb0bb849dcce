/*
 * Exposes the communication layer's simulation switch to the UI and announces each switch through
 * SimulationModeChanged.
 */
using System;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Application.lanleLorObjects
{
    /// <inheritdoc/>
    public class SimulationMode : ISimulationMode
    {
        /// <summary>
        /// Owns the simulation state; IsEnabled reads it from here live instead of keeping its own
        /// copy.
        /// </summary>
        private readonly ICommunication _communication;

        /// <inheritdoc/>
        public string SelectedDevice { get; set; }

        public SimulationMode(ICommunication communication)
        {
            _communication = communication;
        }

        /// <inheritdoc/>
        public bool IsEnabled => _communication.SimulationEnabled;

        /// <inheritdoc/>
        public event Action SimulationModeChanged;

        /// <inheritdoc/>
        public void Enable()
        {
            // The communication layer is told first and the event fires afterwards. The event
            // fires on every call, even when the state was already on.
            _communication.EnableSimulation();
            OnSimulationModeChanged();
        }

        /// <inheritdoc/>
        public void Disable()
        {
            _communication.DisableSimulation();
            OnSimulationModeChanged();
        }

        /// <summary>
        /// SimulationModeChanged event invoker.
        /// </summary>
        private void OnSimulationModeChanged() => SimulationModeChanged?.Invoke();
    }
}
