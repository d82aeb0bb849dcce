/*
 * Enables or disables groups of WPF commands by setting their CanExecuteFlag on the dispatcher, so
 * the resulting CanExecuteChanged events reach bound controls on the dispatcher's thread. Both
 * public methods run ChangeCanExecuteFlag through the dispatcher service at Normal priority.
 */
using System.Windows.Input;
using System.Windows.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Base
{
    public class CommandUtils : ICommandUtils
    {
        private readonly IDispatcherService _dispatcherService;

        public CommandUtils(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        public void DisableCommands(params ICommand[] commands)
        {
            _dispatcherService.Invoke(() =>
            {
                ChangeCanExecuteFlag(false, commands);
            }, DispatcherPriority.Normal);
        }

        public void EnableCommands(params ICommand[] commands)
        {
            _dispatcherService.Invoke(() =>
            {
                ChangeCanExecuteFlag(true, commands);
            }, DispatcherPriority.Normal);
        }

        private void ChangeCanExecuteFlag(bool isEnabled, params ICommand[] commands)
        {
            // Each command must derive from DelegateBasedCommandBase; any other ICommand makes the
            // cast throw InvalidCastException.
            foreach (var command in commands)
            {
                ((DelegateBasedCommandBase)command).CanExecuteFlag = isEnabled;
            }
        }
    }
}
