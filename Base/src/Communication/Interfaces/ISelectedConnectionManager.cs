/*
 * Contract for announcing the connection the user picked, so every list that shows connections
 * follows the choice.
 */
using System;
using lanleLor.Base.Interfaces;

namespace lanleLor.Communication.Interfaces
{
    public interface ISelectedConnectionManager
    {
        event EventHandler<SelectedConnectionChangedEventArgs> SelectedConnectionChanged;

        void SelectConnection(IConnectionInterface connectionInterface);
    }
}
