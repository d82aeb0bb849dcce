/*
 * Enables and disables commands on the UI thread.
 */
using System.Windows.Input;

namespace lanleLor.Utils
{
    public interface ICommandUtils
    {
        void DisableCommands(params ICommand[] commands);

        void EnableCommands(params ICommand[] commands);
    }
}
