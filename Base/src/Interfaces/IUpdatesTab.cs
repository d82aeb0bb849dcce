/*
 * A tab of the updates panel: its update command and whether the update server answered.
 */
using System.Windows.Input;
using lanleLor.Base.Updates;

namespace lanleLor.Base.Interfaces
{
    public interface IUpdatesTab
    {
        ICommand UpdateCommand { get; }

        ConnectionStatus Status { get; }
    }
}
