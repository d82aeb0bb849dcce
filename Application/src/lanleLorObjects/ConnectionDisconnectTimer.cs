/*
 * Raises OnTimeout once a live connection has gone the configured maximum time without a reset.
 * StartDisconnectTimer reads the limit in minutes from the settings and starts a System.Threading
 * timer. ResetDisconnectTimer, called directly or through a ResetDisconnectTimerEvent carrying
 * true, restarts the countdown. When the countdown expires, the callback raises OnTimeout and
 * disposes the timer. Simulation mode and a limit of zero start no timer.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Logger;
using lanleLor.Communication.Interfaces;
using lanleLor.Configuration;
using Microsoft.Practices.Prism.Events;
using System;
using System.Threading;

namespace lanleLor.Application.lanleLorObjects
{
    public class ConnectionDisconnectTimer : IConnectionDisconnectTimer
    {
        private readonly ISettingsManager _settingsManager;
        private readonly Action _onDisconnect;

        public event EventHandler OnTimeout;

        private Timer _disconnectTimer;
        private readonly object _timerLock = new object();

        public ConnectionDisconnectTimer(ISettingsManager settingsManager, IEventAggregator eventAggregator)
        {
            _settingsManager = settingsManager;
            _onDisconnect = () => OnTimeout?.Invoke(this, EventArgs.Empty);
            eventAggregator.GetEvent<ResetDisconnectTimerEvent>().Subscribe(ResetDisconnectTimer);
        }

        /// <summary>
        /// Settings give minutes; multiplying by 60 000 yields milliseconds, so a limit of 5
        /// becomes 300 000.
        /// </summary>
        private const int ScallingFactor = 60 * 1000;

        public int MaximumConnectionTimeInMiliseconds { get; private set; }

        public void StartDisconnectTimer(bool isSimulationModeOn)
        {
            if (isSimulationModeOn)
            {
                return;
            }

            MaximumConnectionTimeInMiliseconds = _settingsManager.GetValue<int>("Maximum connection time", false) * ScallingFactor;

            if (MaximumConnectionTimeInMiliseconds == 0)
            {
                Logger.GetLogger().LogInfo("No maximum connection time has been set.");
                return;
            }

            // The callback runs on a thread-pool thread, so OnTimeout handlers are not called on
            // the UI thread. It stops the timer after raising the event so the timeout does not
            // keep repeating.
            _disconnectTimer = new Timer((state) =>
                         {
                             _onDisconnect();
                             StopDisconnectTimer();
                             Logger.GetLogger().LogInfo("Disconnecting on connection timeout");
                         }, null, MaximumConnectionTimeInMiliseconds, MaximumConnectionTimeInMiliseconds);
            Logger.GetLogger().LogInfo("Maximum connection time has been set to {0} minutes", MaximumConnectionTimeInMiliseconds / ScallingFactor);
        }

        public void ResetDisconnectTimer(bool reset)
        {
            if (reset)
            {
                ResetDisconnectTimer();
            }
        }

        public void ResetDisconnectTimer()
        {
            // Change restarts the countdown from the full limit; when no timer is running, the
            // call does nothing.
            lock (_timerLock)
            {
                _disconnectTimer?.Change(MaximumConnectionTimeInMiliseconds, MaximumConnectionTimeInMiliseconds);
            }
        }

        public void StopDisconnectTimer()
        {
            lock (_timerLock)
            {
                if (_disconnectTimer == null)
                {
                    return;
                }

                _disconnectTimer.Dispose();
                _disconnectTimer = null;
            }
        }
    }
}
