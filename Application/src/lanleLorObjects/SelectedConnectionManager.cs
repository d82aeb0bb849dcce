/*
 * Announces the connection the user picked in the connections manager, so the list of available
 * connections follows the choice.
 */
using System;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Application.lanleLorObjects
{
    public class SelectedConnectionManager : ISelectedConnectionManager
    {
        public event EventHandler<SelectedConnectionChangedEventArgs> SelectedConnectionChanged;

        public void SelectConnection(IConnectionInterface connectionInterface)
        {
            SelectedConnectionChanged?.Invoke(this, new SelectedConnectionChangedEventArgs(connectionInterface));
        }
    }
}
