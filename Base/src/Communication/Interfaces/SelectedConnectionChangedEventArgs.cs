/*
 * Carries the connection that was picked.
 */
using System;
using lanleLor.Base.Interfaces;

namespace lanleLor.Communication.Interfaces
{
    /// <summary>
    /// Event data for a connection pick. The picked connection is fixed when the event is raised.
    /// </summary>
    public class SelectedConnectionChangedEventArgs : EventArgs
    {
        public SelectedConnectionChangedEventArgs(IConnectionInterface newSelectedConnectionInterface)
        {
            // Stored as it is given. The property has no setter, so every handler sees the same
            // connection.
            NewSelectedConnectionInterface = newSelectedConnectionInterface;
        }

        public IConnectionInterface NewSelectedConnectionInterface { get; }
    }
}
