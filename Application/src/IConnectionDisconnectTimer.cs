/*
 * Ends a live connection after the longest connection time the settings allow.
 */
using System;

namespace lanleLor.Application
{
    public interface IConnectionDisconnectTimer
    {
        event EventHandler OnTimeout;

        int MaximumConnectionTimeInMiliseconds { get; }

        void StartDisconnectTimer(bool isSimulationModeOn);

        void ResetDisconnectTimer();

        void StopDisconnectTimer();
    }
}
